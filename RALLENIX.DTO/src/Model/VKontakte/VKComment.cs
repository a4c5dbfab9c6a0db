/*
 * Comment on a VKontakte post, photo or video (wall.getComments, photos.getComments);
 * wall.createComment answers with comment_id alone.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKComment
    {
        public long id { get; set; }
        public long comment_id { get; set; }
        public long from_id { get; set; }
        public long date { get; set; }
        public string text { get; set; }
        public VKLikes likes { get; set; }
        public List<VKAttachment> attachments { get; set; }
    }
}
