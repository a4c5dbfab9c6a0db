/*
 * One image rendition: its src string and its pixel height and width, which read as 0 when the
 * JSON omits them.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbImageSource
    {
        [JsonProperty]
        public int height { get; set; }
        [JsonProperty]
        public string src { get; set; }
        [JsonProperty]
        public int width { get; set; }
    }
}
