/*
 * Counter object of a VKontakte post or photo (comments, reposts): a count and what the
 * current user may do.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKCount
    {
        public int count { get; set; }
        public int can_post { get; set; }
    }
}
