/*
 * Json.NET model of a point: a float coordinate array and a type string.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwCoordinates
    {
        [JsonProperty]
        public float[ ] coordinates { get; set; }

        [JsonProperty]
        public string type { get; set; }
    }
}
