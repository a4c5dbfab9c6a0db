/*
 * Likes of a VKontakte object: their count and whether the current user likes it;
 * likes.add and likes.delete answer with likes (the new count).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKLikes
    {
        public int count { get; set; }
        public int user_likes { get; set; }
        public int likes { get; set; }
    }
}
