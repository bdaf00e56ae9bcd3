/*
 * Action codes with values 0 to 8 set by hand, so reordering members does not change their
 * numbers.
 */
namespace BelvaRo.Enums
{
    /// <summary>
    /// Pw actions.
    /// </summary>
    public enum ePWOActions
    {
        All = 0,
        Milestones = 1,
        AddContingency = 2,
        DeleteContingency = 3,
        DocumentAcknowldge = 4,
        DocumentUpload = 5,

        DocumentAddMiscellaneous = 6,
        Logger = 7,
       DocumentSubmit = 8
        
    }
}
