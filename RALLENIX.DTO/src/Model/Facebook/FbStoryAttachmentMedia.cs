/*
 * Wraps the single image of an attachment's media as an FbImageSource.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbStoryAttachmentMedia
    {
        [JsonProperty]
        public FbImageSource image { get; set; }
    }
}
