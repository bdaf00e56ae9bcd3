namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentHistory : BasePage
    {
        public DocumentHistory(int documentId)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
