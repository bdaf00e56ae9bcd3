/*
 * Binds a DocumentHistoryViewModel for the documentId passed in; BasePage adds the footer and
 * lifecycle.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentHistory : BasePage
    {
        public DocumentHistory(int documentId)
        {
            InitializeComponent();
            Bind(new DocumentHistoryViewModel(documentId));
        }
    }
}
