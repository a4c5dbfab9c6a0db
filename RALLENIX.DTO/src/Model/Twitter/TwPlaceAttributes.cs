/*
 * Json.NET model of a place's address and contact attributes, all held as strings.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwPlaceAttributes
    {
        /// <summary>
        /// The JSON key app:id contains a colon, which no C# identifier may contain, so it is
        /// mapped explicitly onto appid.
        /// </summary>
        [JsonProperty("app:id")]
        public string appid { get; set; }

        [JsonProperty]
        public string iso3 { get; set; }

        [JsonProperty]
        public string locality { get; set; }

        [JsonProperty]
        public string phone { get; set; }

        [JsonProperty]
        public string postal_code { get; set; }

        [JsonProperty]
        public string region { get; set; }

        [JsonProperty]
        public string street_address { get; set; }

        [JsonProperty]
        public string twitter { get; set; }

        [JsonProperty]
        public string url { get; set; }
    }
}
