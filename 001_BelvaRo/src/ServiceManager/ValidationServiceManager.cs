/*
 * Returns the bool from ValidationService.IsAPIAlive unchanged, with no caching or retry of its
 * own.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.SAL;
using System;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public class ValidationServiceManager
    {
        public static async Task<bool> IsAPIAlive()
        {
            return await ValidationService.IsAPIAlive();
        }
    }
}
