/*
 * VKontakte wall post as wall.get, newsfeed.get and wall.getById return it; wall.post replies with
 * post_id alone, and newsfeed items name the author source_id.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKWallPost
    {
        public long id { get; set; }
        public long post_id { get; set; }
        public long owner_id { get; set; }
        public long from_id { get; set; }
        public long source_id { get; set; }
        public long to_id { get; set; }
        public long date { get; set; }
        public string type { get; set; }
        public string post_type { get; set; }
        public string text { get; set; }
        public VKCount comments { get; set; }
        public VKLikes likes { get; set; }
        public VKCount reposts { get; set; }
        public List<VKAttachment> attachments { get; set; }
        public VKGeo geo { get; set; }
        public List<VKWallPost> copy_history { get; set; }
    }
}
