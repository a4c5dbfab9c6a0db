/*
 * The error object of a VKontakte reply: its code, message and the parameters of the request;
 * captcha_sid and captcha_img come with error 14.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKError
    {
        public int error_code { get; set; }
        public string error_msg { get; set; }
        public List<VKRequestParam> request_params { get; set; }
        public string captcha_sid { get; set; }
        public string captcha_img { get; set; }
        public string redirect_uri { get; set; }
    }
}
