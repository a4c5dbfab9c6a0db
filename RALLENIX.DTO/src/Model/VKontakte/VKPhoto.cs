/*
 * VKontakte photo object; sizes holds the copies (type, url or src, width, height), and the
 * photo_75 .. photo_2560 fields name the same copies in the older replies.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPhoto
    {
        public long id { get; set; }
        public long album_id { get; set; }
        public long owner_id { get; set; }
        public string text { get; set; }
        public long date { get; set; }
        public string photo_75 { get; set; }
        public string photo_130 { get; set; }
        public string photo_604 { get; set; }
        public string photo_807 { get; set; }
        public string photo_1280 { get; set; }
        public string photo_2560 { get; set; }
        public List<VKSizes> sizes { get; set; }
        public VKLikes likes { get; set; }
        public VKCount comments { get; set; }
    }
}
