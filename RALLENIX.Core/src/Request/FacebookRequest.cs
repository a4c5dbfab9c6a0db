/*
 * Sends Graph API calls: each public method picks GET, POST or DELETE and passes the URL, which
 * already carries its data, to the private Send. Send rewrites the URL with BaseAddress and hands
 * a request factory to HttpTransport.Send. HttpTransport.Read turns the answer into T for
 * callback, and failures go to errorCallback.
 */
using System;
using System.Net.Http;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// Sends the Graph API requests that FacebookRepository builds; their data, the token included, is in the URL.
    /// </summary>
    public class FacebookRequest
    {
        public void Request<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url)
        {
            Send(callback, errorCallback, HttpMethod.Get, url, null);
        }

        public void PostRequest<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url)
        {
            Send(callback, errorCallback, HttpMethod.Post, url, null);
        }

        public void DeleteRequest<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url)
        {
            Send(callback, errorCallback, HttpMethod.Delete, url, null);
        }

        /// <summary>Posts data as the file part paramName of a multipart form.</summary>
        public void PostDataRequest<T>(RequestCallback<T> callback, ErrorCallback errorCallback, string url, string paramName, string fileName, byte[] data, object param)
        {
            // The multipart content is built inside the factory so each request gets its own. data
            // goes as one octet-stream file part.
            Send(callback, errorCallback, HttpMethod.Post, url, () => HttpTransport.Multipart(paramName, fileName, data));
        }

        private static void Send<T>(RequestCallback<T> callback, ErrorCallback errorCallback, HttpMethod method, string url, Func<HttpContent> createContent)
        {
            // For the plain verbs createContent is null, leaving the request without a body.
            _ = HttpTransport.Send(callback, errorCallback, () => new HttpRequestMessage(method, BaseAddress.Apply(url))
            {
                Content = createContent?.Invoke()
            }, HttpTransport.Read<T>);
        }
    }
}
