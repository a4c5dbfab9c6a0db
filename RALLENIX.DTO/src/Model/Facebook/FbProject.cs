/*
 * A project entry with a description, the users involved, and start and end dates; an absent date
 * reads as DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbProject
    {
        [JsonProperty]
        public List<FbUser> with { get; set; }

        [JsonProperty]
        public String description { get; set; }

        [JsonProperty]
        public DateTime start_date { get; set; }

        [JsonProperty]
        public DateTime end_date { get; set; }
    }
}
