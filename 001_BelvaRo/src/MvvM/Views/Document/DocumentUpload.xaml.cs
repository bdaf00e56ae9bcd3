/*
 * Binds an UploadDocumentViewModel that receives pwoId, srDocDefId, srDocumentId, version and
 * type, in that order. Changing the page's arguments calls for the same care with that order.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentUpload : BasePage
    {
        public DocumentUpload(int pwoId, string pwoRef, int srDocDefId, int srDocumentId, int version, string type, int masterMissionId, int siteId, int id)
        {
            InitializeComponent();
            Bind(new UploadDocumentViewModel(pwoId, srDocDefId, srDocumentId, version, type));
        }
    }
}
