using BelvaRo.MvvM.Models.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class EditDocument : BasePage
    {
        public EditDocument(DocumentPlaceholderModel document)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
