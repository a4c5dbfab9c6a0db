/*
 * Facebook video object read by Newtonsoft.Json, with one FbVideoFormat entry for each rendition
 * that has its own size, picture and embed markup. The timestamps are non-nullable DateTime
 * values, so when they are absent they read as DateTime.MinValue rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbVideo
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public DateTime created_time { get; set; }
        [JsonProperty]
        public string description { get; set; }
        [JsonProperty]
        public string embed_html { get; set; }
        /// <summary>
        /// Each entry carries its own width and height, so a caller choosing a rendition compares
        /// these numbers, for example 1280 by 720 against 480 by 270.
        /// </summary>
        [JsonProperty]
        public List<FbVideoFormat> format { get; set; }
        [JsonProperty]
        public FbProfile from { get; set; }
        [JsonProperty]
        public string icon { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string picture { get; set; }
        [JsonProperty]
        public string source { get; set; }
        [JsonProperty]
        public DateTime updated_time { get; set; }
    }
    /// <summary>
    /// Width and height are ints and default to 0 when the key is missing.
    /// </summary>
    public class FbVideoFormat
    {
        [JsonProperty]
        public string embed_html { get; set; }
        [JsonProperty]
        public string filter { get; set; }
        [JsonProperty]
        public int height { get; set; }
        [JsonProperty]
        public string picture { get; set; }
        [JsonProperty]
        public int width { get; set; }
    }
}
