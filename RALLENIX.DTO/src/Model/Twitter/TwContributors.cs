/*
 * Json.NET model of a contributor: a numeric id, the same id as a string, and a screen name.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwContributors
    {
        [JsonProperty]
        public long id { get; set; }

        [JsonProperty]
        public string id_str { get; set; }

        [JsonProperty]
        public string screen_name { get; set; }
    }
}
