/*
 * Binds a DocumentInfoViewModel for the given document. The model type is written with its
 * namespace because, inside this class, DocumentInfo would name the page itself.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentInfo : BasePage
    {
        public DocumentInfo(Models.Document.DocumentInfo document)
        {
            InitializeComponent();
            Bind(new DocumentInfoViewModel(document));
        }
    }
}
