/*
 * Json.NET model of a media upload response: the media id as a number and as a string, the size,
 * the image type and the dimensions in the nested Image.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Twitter
{
    public class MediaUpload
    {
        [JsonProperty]
        public long media_id { get; set; }

        [JsonProperty]
        public string media_id_string { get; set; }

        [JsonProperty]
        public long size { get; set; }

        [JsonProperty]
        public Image image { get; set; }

        [JsonProperty]
        public string image_type { get; set; }

        /// <summary>
        /// Holds the uploaded image's width w and height h.
        /// </summary>
        public class Image
        {
            [JsonProperty]
            public int w { get; set; }

            [JsonProperty]
            public int h { get; set; }
        }
    }
}
