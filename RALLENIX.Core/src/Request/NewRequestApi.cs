using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// Sends the requests of ClientApi to the RALLENIX server and its OAuth server. The token goes as a
    /// bearer header; a body goes as JSON, or as the given form-encoded string.
    /// </summary>
    public class NewRequestApi : INewRequest
    {
        public enum MethodType
        {
            GET,
            POST,
            PUT,
            DELETE
        }

        private readonly string _token;

        public NewRequestApi(string token)
        {
            _token = token;
        }

        public void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, MethodType method, object param = null, int retryCount = 1, Boolean isFormEncoded = false)
        {
            _ = HttpTransport.Send(callback, errorCallback, () =>
            {
                var request = new HttpRequestMessage(new HttpMethod(method.ToString()), BaseAddress.Apply(url));
                if (!String.IsNullOrEmpty(_token))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                if (param != null)
                    request.Content = isFormEncoded
                        ? new StringContent(param.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded")
                        : new StringContent(JsonConvert.SerializeObject(param), Encoding.UTF8, "application/json");
                return request;
            }, HttpTransport.Read<T>, retryCount);
        }
    }
}
