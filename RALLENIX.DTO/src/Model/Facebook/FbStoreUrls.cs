/*
 * Store link strings for one app, one property per storefront key, each left null when the JSON
 * lacks that key.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbStoreUrls
    {
        [JsonProperty]
        public string fb_canvas { get; set; }
        [JsonProperty]
        public string google_play { get; set; }
        [JsonProperty]
        public string itunes { get; set; }
        [JsonProperty]
        public string itunes_ipad { get; set; }
        [JsonProperty]
        public string windows_store { get; set; }
    }
}
