/*
 * VKontakte wiki page attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPage
    {
        public long id { get; set; }
        public long group_id { get; set; }
        public string title { get; set; }
        public string view_url { get; set; }
        public long created { get; set; }
        public long edited { get; set; }
    }
}
