using Newtonsoft.Json;

namespace BelvaRo.MvvM.Models
{
    /// <summary>
    /// Maps JSON "Key"/"Value" pairs onto ID and Name; ToString gives the picker text.
    /// </summary>
    public class PickerDictionary
    {
        [JsonProperty("Key")]
        public int ID { get; set; }
        [JsonProperty("Value")]
        public string Name { get; set; }
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Milestone status ids, as the status picker lists them.
        /// </summary>
        public enum Milestone_Status
        {
            Active = 1,
            OnHold = 2,
            CancelledNA = 3
        }
    }
}
