namespace BelvaRo.MvvM.Views.Document
{
    public partial class DocumentTypes : BasePage
    {
        public DocumentTypes(int pwoId, int masterMissionId, int siteId, string woRef, string pwoStatusName)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
