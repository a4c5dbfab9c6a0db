using System;
using System.Net.Http;
using System.Text;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// Sends the LinkedIn API requests that LinkedInRepository builds (the token is in the URL), asking for
    /// JSON answers; writes carry their HTTP method and a JSON payload.
    /// </summary>
    public class LinkedInRequest : IRequest
    {
        public void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, object param = null)
        {
            Request(callback, errorCallback, url, "GET");
        }

        public void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, string method, string payload = null)
        {
            _ = HttpTransport.Send(callback, errorCallback, () =>
            {
                var request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), BaseAddress.Apply(url));
                request.Headers.Add("x-li-format", "json");
                if (payload != null)
                    request.Content = new StringContent(payload, Encoding.UTF8, "application/json");
                return request;
            }, HttpTransport.Read<T>);
        }
    }
}
