/*
 * Binds a DocumentPlaceholderViewModel. Its parameter order differs from the page's: woRef moves
 * from second place to fifth, after type.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentPlaceholder : BasePage
    {
        public DocumentPlaceholder(int pwoId, string woRef, int masterMissionId, int siteId, string type, int countOfDocs)
        {
            InitializeComponent();
            Bind(new DocumentPlaceholderViewModel(pwoId, masterMissionId, siteId, type, woRef, countOfDocs));
        }
    }
}
