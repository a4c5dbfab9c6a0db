/*
 * Json.NET model of a tweet's place: names, country and country code, place type, url, a bounding
 * box in TwBoundingBox and further details in TwPlaceAttributes.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwPlaces
    {
        [JsonProperty]
        public TwPlaceAttributes attributes { get; set; }

        [JsonProperty]
        public TwBoundingBox bounding_box { get; set; }

        [JsonProperty]
        public string country { get; set; }

        [JsonProperty]
        public string country_code { get; set; }

        [JsonProperty]
        public string full_name { get; set; }

        /// <summary>
        /// id is a string here, unlike the long ids of tweets and media.
        /// </summary>
        [JsonProperty]
        public string id { get; set; }

        [JsonProperty]
        public string name { get; set; }

        [JsonProperty]
        public string place_type { get; set; }

        [JsonProperty]
        public string url { get; set; }
    }
}
