/*
 * Likes of a VKontakte object: their count and whether the current user likes it.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKLikes
    {
        public int count { get; set; }
        public int user_likes { get; set; }
    }
}
