/*
 * One name tag: the tagged profile, its id, name and type, plus an integer offset and length.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbNameTag
    {
        [JsonProperty]
        public string id { get; set; }
        /// <summary>
        /// The @ only escapes the C# keyword; Json.NET binds this property to the JSON key object.
        /// </summary>
        [JsonProperty]
        public FbProfile @object { get; set; }
        [JsonProperty]
        public int length { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public int offset { get; set; }
        [JsonProperty]
        public string type { get; set; }
    }
}
