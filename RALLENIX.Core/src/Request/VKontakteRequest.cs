using System;
using System.Net.Http;
using Newtonsoft.Json;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.VKontakte;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// Sends the VKontakte API requests that VKRepository builds (a GET of the whole method URL) and the
    /// multipart uploads to the upload URLs that VK hands out.
    /// </summary>
    public class VKontakteRequest
    {
        /// <param name="callerTag">names the calling method; it doesn't change the request</param>
        public void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, string callerTag = null)
        {
            _ = HttpTransport.Send(callback, errorCallback, () => new HttpRequestMessage(HttpMethod.Get, BaseAddress.Apply(url)), Read<T>);
        }

        public void RequestUploadData<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, string paramName, string fileName, byte[] data)
        {
            _ = HttpTransport.Send(callback, errorCallback, () => new HttpRequestMessage(HttpMethod.Post, BaseAddress.Apply(url))
            {
                Content = HttpTransport.Multipart(paramName, fileName, data)
            }, Read<T>);
        }

        /// <summary>
        /// VK answers a failed method with a success status and {"error": {...}} (VKErrorRoot) in place of the
        /// response: that becomes an exception with VK's error_msg as its message, and error_code and
        /// redirect_uri in its Data.
        /// </summary>
        private static T Read<T>(string body)
        {
            VKError error = body.TrimStart().StartsWith("{") ? JsonConvert.DeserializeObject<VKErrorRoot>(body)?.error : null;
            if (error == null)
                return HttpTransport.Read<T>(body);
            var exception = new Exception(error.error_msg);
            exception.Data["error_code"] = error.error_code.ToString();
            exception.Data["redirect_uri"] = error.redirect_uri;
            throw exception;
        }
    }
}
