using BelvaRo.MvvM.Models;
using BelvaRo.SAL;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public static class ToDoListServiceManager
    {
        public static async Task<ToDoList> ReadAllToDoList(string action) {
            return await ToDoListService.ReadToDoList(action);
        }
    }
}
