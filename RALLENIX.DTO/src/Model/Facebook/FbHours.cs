/*
 * Carries opening hours as plain strings, two open and close slots per weekday, so 7 days × 2
 * slots × 2 ends gives its 28 properties; nothing here parses or checks the values.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbHours
    {
        /// <summary>
        /// These carry no [JsonProperty], but Json.NET binds public properties by default, so the
        /// JSON key must match the property name itself.
        /// </summary>
        public string mon_1_open { get; set; }
        public string mon_1_close { get; set; }
        public string tue_1_open { get; set; }
        public string tue_1_close { get; set; }
        public string wed_1_open { get; set; }
        public string wed_1_close { get; set; }
        public string thu_1_open { get; set; }
        public string thu_1_close { get; set; }
        public string fri_1_open { get; set; }
        public string fri_1_close { get; set; }
        public string sat_1_open { get; set; }
        public string sat_1_close { get; set; }
        public string sun_1_open { get; set; }
        public string sun_1_close { get; set; }
        /// <summary>
        /// Second slot of each day; a key absent from the JSON leaves null, so a day with a single
        /// slot has null in both of its _2_ values.
        /// </summary>
        public string mon_2_open { get; set; }
        public string mon_2_close { get; set; }
        public string tue_2_open { get; set; }
        public string tue_2_close { get; set; }
        public string wed_2_open { get; set; }
        public string wed_2_close { get; set; }
        public string thu_2_open { get; set; }
        public string thu_2_close { get; set; }
        public string fri_2_open { get; set; }
        public string fri_2_close { get; set; }
        public string sat_2_open { get; set; }
        public string sat_2_close { get; set; }
        public string sun_2_open { get; set; }
        public string sun_2_close { get; set; }


    }
}
