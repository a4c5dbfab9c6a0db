/*
 * Json.NET model of an attached media item: display, expanded and media urls, ids as long and as
 * string, indices, sizes per variant, the source status and the type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwMedia
    {
        [JsonProperty]
        public string display_url { get; set; }

        [JsonProperty]
        public string expanded_url { get; set; }

        [JsonProperty]
        public long id { get; set; }

        [JsonProperty]
        public string id_str { get; set; }

        [JsonProperty]
        public List<int> indices { get; set; }

        [JsonProperty]
        public string media_url { get; set; }

        [JsonProperty]
        public string media_url_https { get; set; }

        [JsonProperty]
        public TwSizes sizes { get; set; }

        /// <summary>
        /// source_status_id is a non-nullable long, so it stays 0 when the key is absent.
        /// </summary>
        [JsonProperty]
        public long source_status_id { get; set; }

        [JsonProperty]
        public string source_status_id_str { get; set; }

        [JsonProperty]
        public string type { get; set; }

        [JsonProperty]
        public string url { get; set; }
    }
}
