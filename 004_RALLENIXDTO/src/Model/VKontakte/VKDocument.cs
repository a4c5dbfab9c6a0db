/*
 * VKontakte document attachment; type is the kind number (1 text, 4 image ...), ext the file
 * extension.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKDocument
    {
        public long id { get; set; }
        public long owner_id { get; set; }
        public string title { get; set; }
        public long size { get; set; }
        public string ext { get; set; }
        public string url { get; set; }
        public long date { get; set; }
        public int type { get; set; }
    }
}
