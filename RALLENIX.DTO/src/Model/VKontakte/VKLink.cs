/*
 * Link attachment of a VKontakte post. Older replies give its picture as image_src, newer ones as
 * a photo object.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKLink
    {
        public string url { get; set; }
        public string title { get; set; }
        public string image_src { get; set; }
        public VKPhoto photo { get; set; }
    }
}
