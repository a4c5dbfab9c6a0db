/*
 * Privacy setting of a VKontakte album: a category (all, friends, only_me ...) and the owners
 * allowed or excluded.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPrivacy
    {
        public string category { get; set; }
        public string type { get; set; }
    }
}
