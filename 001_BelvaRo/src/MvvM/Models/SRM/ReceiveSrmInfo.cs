/*
 * Holds recipient and requester IDs, a login name and a plant ID, plus an exception message.
 */
namespace BelvaRo.MvvM.Models.SRM
{
    public class ReceiveSrmInfo
    {
        public int RecipientID { get; set; }
        public int RequesterID { get; set; }
        public string Login_Name { get; set; }
        public int SR_Plants_ID { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
