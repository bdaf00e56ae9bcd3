/*
 * Holds one site's details as a sqlite-net row whose ID SQLite assigns on insert; Site_ID is
 * nullable.
 */
using BelvaRo.Resx;
using Plugin.Connectivity;
using SQLite;

namespace BelvaRo.MvvM.Models.Sites
{
    public class SiteInfoModel
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int? Site_ID { get; set; }
        public string Site_Name { get; set; }
        public string Site_Code { get; set; }
        public string Site_Address { get; set; }
        public string Country_Name { get; set; }
        public string Zone { get; set; }
        private string _comment;
        public string Comment
        {
            get
            {
                // A stored value of exactly "0" reads as "N/A"; any other value, null included, is
                // returned as it is. Because sqlite-net saves through the getter, a "0" written
                // back to the table becomes "N/A".
                if(_comment == "0")
                {
                    return "N/A";
                }
                else
                {
                    return _comment;
                }
            }
            set { _comment = value; }
        }
        private string _Site_Contact;
        public string Site_Contact
        {
            get {
                // Follows the same "0" to "N/A" rule as Comment.
                if (_Site_Contact == "0")
                {
                    return "N/A";
                }
                else
                {
                    return _Site_Contact;
                }
            }
            set { _Site_Contact = value; }
        }
        public string Customer { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string Location { get; set; }
        public string City { get; set; }
        public string Zip_Code { get; set; }
    }
}
