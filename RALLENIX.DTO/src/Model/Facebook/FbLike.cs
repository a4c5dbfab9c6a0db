/*
 * Describes one profile in a likes list as Json.NET reads it, with several picture forms side by
 * side: the plain strings pic, pic_large, pic_small and pic_square, a crop object and a nested
 * picture object.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbLike
    {
        /// <summary>
        /// Reads false both when the JSON says false and when the key is absent.
        /// </summary>
        [JsonProperty]
        public bool can_post { get; set; }
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string link { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public String pic { get; set; }
        [JsonProperty]
        public FbPicCrop pic_crop { get; set; }
        [JsonProperty]
        public String pic_large { get; set; }
        [JsonProperty]
        public String pic_small { get; set; }
        [JsonProperty]
        public String pic_square { get; set; }
        [JsonProperty]
        public FbPicture picture { get; set; }
        [JsonProperty]
        public string profile_type { get; set; }
        [JsonProperty]
        public String username { get; set; }
    }
}
