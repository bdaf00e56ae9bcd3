/*
 * Binds an EditDocumentViewModel for the document placeholder passed in; BasePage adds the footer
 * and lifecycle.
 */
using BelvaRo.MvvM.Models.Document;
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class EditDocument : BasePage
    {
        public EditDocument(DocumentPlaceholderModel document)
        {
            InitializeComponent();
            Bind(new EditDocumentViewModel(document));
        }
    }
}
