/*
 * Reply with an int success flag and long post, repost and like counts.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKRepost
    {
        public int success { get; set; }

        public long post_id { get; set; }
        public long reposts_count { get; set; }
        public long likes_count { get; set; }
    }
}
