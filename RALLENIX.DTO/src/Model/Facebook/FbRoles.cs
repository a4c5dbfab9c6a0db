/*
 * One role record linking an app id and a user to a role name, all three kept as strings.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbRoles
    {
        [JsonProperty]
        public String app_id { get; set; }
        [JsonProperty]
        public String user { get; set; }
        [JsonProperty]
        public String role { get; set; }
    }
}
