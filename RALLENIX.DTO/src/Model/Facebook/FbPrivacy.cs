/*
 * Privacy setting as five strings: description, value, friends, allow and deny. Nothing here
 * parses the allow or deny text.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPrivacy
    {
        [JsonProperty]
        public string description { get; set; }
        [JsonProperty]
        public string value { get; set; }
        [JsonProperty]
        public string friends { get; set; }
        [JsonProperty]
        public string allow { get; set; }
        [JsonProperty]
        public string deny { get; set; }
    }
}
