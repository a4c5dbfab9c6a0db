/*
 * Describes a cropped picture: its url, the edge values bottom, left, right and top, and a height
 * and width, all integers that read 0 when absent.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPicCrop
    {
        [JsonProperty]
        public int bottom { get; set; }
        [JsonProperty]
        public int height { get; set; }
        [JsonProperty]
        public int left { get; set; }
        [JsonProperty]
        public int right { get; set; }
        [JsonProperty]
        public int top { get; set; }
        [JsonProperty]
        public String url { get; set; }
        [JsonProperty]
        public int width { get; set; }
    }
}
