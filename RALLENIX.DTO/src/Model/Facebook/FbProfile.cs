/*
 * A minimal profile: id, name, picture and a feed of posts wrapped in the generic edge type, which
 * is null when absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbProfile
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public FbPicture picture { get; set; }

        [JsonProperty]
        public FbEdge<FbPost> feed { get; set; }
    }
}
