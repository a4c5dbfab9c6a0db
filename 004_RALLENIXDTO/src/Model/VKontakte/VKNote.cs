/*
 * VKontakte note attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKNote
    {
        public long id { get; set; }
        public long owner_id { get; set; }
        public string title { get; set; }
        public string text { get; set; }
        public long date { get; set; }
        public int comments { get; set; }
        public string view_url { get; set; }
    }
}
