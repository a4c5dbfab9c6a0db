/*
 * Json.NET model grouping the thumb, large, medium and small TwSize variants of a media item.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwSizes
    {
        [JsonProperty]
        public TwSize thumb { get; set; }

        [JsonProperty]
        public TwSize large { get; set; }

        [JsonProperty]
        public TwSize medium { get; set; }

        [JsonProperty]
        public TwSize small { get; set; }
    }
}
