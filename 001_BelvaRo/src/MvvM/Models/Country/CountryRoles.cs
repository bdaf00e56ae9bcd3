/*
 * Country-level feature switches, a branch entry for pick lists, and a result wrapper that carries
 * a success flag next to both the branch list and an error message.
 */
using System.Collections.Generic;

namespace BelvaRo.MvvM.Models.Country
{
    public class CountryRoles
    {
        public int Country_Id { get; set; }
        public bool SRM_Enabled { get; set; }
        public bool Contingency_Enabled { get; set; }
        public bool IFB_Enabled { get; set; }
        public bool View_WorkOrder_Amount { get; set; }
    }


    public class CountryDictionary
    {
        public int Branch_ID { get; set; }
        public int Country_ID { get; set; }
        public string Branch_Name { get; set; }

        /// <summary>
        /// Lists that render their items through ToString show the branch name.
        /// </summary>
        public override string ToString()
        {
            return this.Branch_Name;
        }
    }

    /// <summary>
    /// IsSuccess sits beside both Countries and ErrorMessage in one object.
    /// </summary>
    public class CountryResult
    {
        public List<CountryDictionary> Countries { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }

}
