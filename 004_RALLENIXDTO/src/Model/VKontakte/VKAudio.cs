/*
 * VKontakte audio attachment.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKAudio
    {
        public long id { get; set; }
        public long owner_id { get; set; }
        public string artist { get; set; }
        public string title { get; set; }
        public int duration { get; set; }
        public string url { get; set; }
        public long date { get; set; }
    }
}
