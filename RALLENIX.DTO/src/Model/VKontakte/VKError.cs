/*
 * The error object of a VKontakte reply: its code, message and redirect_uri.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKError
    {
        public int error_code { get; set; }
        public string error_msg { get; set; }
        public string redirect_uri { get; set; }
    }
}
