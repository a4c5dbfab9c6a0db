/*
 * Likes of a VKontakte object; likes.add and likes.delete answer with likes (the new count),
 * likes.isLiked with liked and copied.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKLikes
    {
        public int count { get; set; }
        public int user_likes { get; set; }
        public int can_like { get; set; }
        public int can_publish { get; set; }
        public int likes { get; set; }
        public int liked { get; set; }
        public int copied { get; set; }
    }
}
