/*
 * Json.NET model of one media size: height h, width w and a resize mode.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwSize
    {
        [JsonProperty]
        public int h { get; set; }

        [JsonProperty]
        public string resize { get; set; }

        [JsonProperty]
        public int w { get; set; }
    }
}
