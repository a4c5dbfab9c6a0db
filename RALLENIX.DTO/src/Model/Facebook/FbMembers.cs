/*
 * One group member as Json.NET reads it: id, name, an administrator flag that is false when
 * absent, and a nested picture object.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbMembers
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public bool administrator { get; set; }
        [JsonProperty]
        public FbPicture picture { get; set; }
    }
}
