/*
 * Binds a DocumentTypeViewModel built from the pwoId, masterMissionId, siteId and woRef given to
 * the page.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentTypes : BasePage
    {
        public DocumentTypes(int pwoId, int masterMissionId, int siteId, string woRef, string pwoStatusName)
        {
            InitializeComponent();
            Bind(new DocumentTypeViewModel(pwoId, masterMissionId, siteId, woRef));
        }
    }
}
