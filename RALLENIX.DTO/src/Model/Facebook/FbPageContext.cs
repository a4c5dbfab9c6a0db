/*
 * Groups four lists of users linking a page to friends, each wrapped in the generic edge type and
 * null when its key is absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPageContext
    {
        [JsonProperty]
        public FbEdge<FbUser> friends_who_like { get; set; }
        [JsonProperty]
        public FbEdge<FbUser> friends_tagged_at { get; set; }
        [JsonProperty]
        public FbEdge<FbUser> music_listen_friends { get; set; }
        [JsonProperty]
        public FbEdge<FbUser> video_watch_friends { get; set; }
    }
}
