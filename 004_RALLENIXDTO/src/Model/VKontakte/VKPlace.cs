/*
 * VKontakte place of a geo tag or check-in.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPlace
    {
        public long id { get; set; }
        public string title { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public long created { get; set; }
        public string icon { get; set; }
        public int checkins { get; set; }
        public string type { get; set; }
        public int country { get; set; }
        public int city { get; set; }
        public string address { get; set; }
    }
}
