/*
 * Privacy setting of a VKontakte album: its category (all, friends, only_me ...).
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPrivacy
    {
        public string category { get; set; }
    }
}
