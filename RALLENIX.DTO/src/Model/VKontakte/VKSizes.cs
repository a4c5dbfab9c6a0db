/*
 * One copy of a VKontakte photo: its size letter (s, m, x, y, z, w ...), address and dimensions.
 * Older replies name the address src, newer ones url.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKSizes
    {
        public string type { get; set; }
        public string url { get; set; }
        public string src { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }
}
