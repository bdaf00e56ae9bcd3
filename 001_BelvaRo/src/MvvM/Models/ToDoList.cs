/*
 * Holds one to-do entry. It inherits ViewModelBase, but these auto-properties raise no change
 * notifications.
 */
using GalaSoft.MvvmLight;

namespace BelvaRo.MvvM.Models
{
    public class ToDoList : ViewModelBase
    {
        public string MyToDoList { get; set; }
        public string Action { get; set; }
        public string query { get; set; }
        public int ORDERLine { get; set; }
        public string Type { get; set; }
    }
}
