/*
 * VKontakte sticker attachment with its images by size.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKSticker
    {
        public long id { get; set; }
        public long product_id { get; set; }
        public string photo_64 { get; set; }
        public string photo_128 { get; set; }
        public string photo_256 { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }
}
