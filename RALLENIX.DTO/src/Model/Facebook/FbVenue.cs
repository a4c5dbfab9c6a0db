/*
 * Place record whose latitude and longitude are kept as text, so callers must parse them before
 * doing any arithmetic.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbVenue
    {
        [JsonProperty]
        public string id { get; set; }

        [JsonProperty]
        public string latitude { get; set; }

        [JsonProperty]
        public string longitude { get; set; }
    }
}
