/*
 * One conversation thread: its messages held under comments as FbMessage items, its recipients,
 * unread and unseen counters, and the last update time.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbThread
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public FbEdge<FbMessage> comments { get; set; }
        [JsonProperty]
        public FbEdge<FbProfile> to { get; set; }
        /// <summary>
        /// Both counters read 0 when their key is absent, the same as a real count of zero.
        /// </summary>
        [JsonProperty]
        public int unread { get; set; }
        [JsonProperty]
        public int unseen { get; set; }
        [JsonProperty]
        public DateTime updated_time { get; set; }

    }
}
