/*
 * Binds a DocumentInfoListViewModel for the documentId passed in; BasePage adds the footer and
 * lifecycle.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentInfoList : BasePage
    {
        public DocumentInfoList(int documentId)
        {
            InitializeComponent();
            Bind(new DocumentInfoListViewModel(documentId));
        }
    }
}
