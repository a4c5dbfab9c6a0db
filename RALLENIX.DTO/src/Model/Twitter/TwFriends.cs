/*
 * Model of a friend: name, screen name, id as a long and as a string, and connection strings, with
 * no JsonProperty attributes.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwFriends
    {
        public string name { get; set; }

        public string screen_name { get; set; }

        public long id { get; set; }

        public string id_str { get; set; }

        public List<string> connections { get; set; }
    }
}
