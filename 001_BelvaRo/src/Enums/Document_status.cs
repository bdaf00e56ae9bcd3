/*
 * Document lifecycle states; NA is zero, the default value of the enum.
 */
namespace BelvaRo.Enums
{
    public enum Document_status
    {
        NA = 0,
        Created = 1,
        Submitted = 2,
        Approved = 3,
        Rejected = 4,
        Released = 5
    }
}
