/*
 * Target of an attachment, given by id and url strings that are null when absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbStoryAttachmentTarget
    {
        [JsonProperty]
        public string id { get; set; }

        [JsonProperty]
        public string url { get; set; }
    }
}
