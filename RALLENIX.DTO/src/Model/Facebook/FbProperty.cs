/*
 * A name, text and href triple, each a string left null when its key is missing.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbProperty
    {
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string text { get; set; }
        [JsonProperty]
        public string href { get; set; }
    }
}
