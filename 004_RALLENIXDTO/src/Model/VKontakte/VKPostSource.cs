/*
 * How a VKontakte post was made: type (vk, widget, api, rss, sms), platform and data.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPostSource
    {
        public string type { get; set; }
        public string platform { get; set; }
        public string data { get; set; }
        public string url { get; set; }
    }
}
