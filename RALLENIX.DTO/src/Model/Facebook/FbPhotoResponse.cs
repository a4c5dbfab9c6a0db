/*
 * Reply model carrying two string identifiers: the object's id and a post_id.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPhotoResponse
    {
        [JsonProperty]
        public string id { get; set; }

        [JsonProperty]
        public string post_id { get; set; }
    }
}
