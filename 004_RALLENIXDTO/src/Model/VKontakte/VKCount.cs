/*
 * Counter object of a VKontakte post or photo (comments, reposts, views): a count and what the
 * current user may do.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCount
    {
        public int count { get; set; }
        public int can_post { get; set; }
        public int user_reposted { get; set; }
    }
}
