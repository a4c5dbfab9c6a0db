using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    // ссылки Twitter
    public class TwUrls
    {
        [JsonProperty]
        public string display_url { get; set; } //отображаемый URL на странице

        [JsonProperty]
        public string expanded_url { get; set; } //полноценный URL на странице

        [JsonProperty]
        public List<int> indices { get; set; }

        [JsonProperty]
        public string url { get; set; }
    }
}
