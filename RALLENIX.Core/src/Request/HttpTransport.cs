using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Request
{
    /// <summary>
    /// What the request classes share: one HttpClient, the send-and-retry loop, the reading of an answer
    /// into T, and the rule that every request ends in exactly one of its two callbacks, called once.
    /// </summary>
    internal static class HttpTransport
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Sends the request that createRequest builds (a new one for each attempt) and hands the answer, read
        /// by read, to callback; a failure, or an answer that can't be read, goes to errorCallback instead.
        /// </summary>
        internal static async Task Send<T>(RequestCallback<T> callback, ErrorCallback errorCallback,
            Func<HttpRequestMessage> createRequest, Func<string, T> read, int attempts = 1)
        {
            T result;
            try
            {
                result = read(await Fetch(createRequest, attempts).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                errorCallback?.Invoke(ex);
                return;
            }
            callback?.Invoke(result);
        }

        /// <summary>
        /// Returns the body of a success. A status that isn't success fails with its number in the message
        /// ("... (401) Unauthorized.") and its status in WebException.Response; a server error or a failed connection is tried again while attempts remain.
        /// </summary>
        private static async Task<string> Fetch(Func<HttpRequestMessage> createRequest, int attempts)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using (var request = createRequest())
                    using (var response = await Client.SendAsync(request).ConfigureAwait(false))
                    {
                        string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (response.IsSuccessStatusCode)
                            return body;
                        int status = (int)response.StatusCode;
                        if (status < 500 || attempt >= attempts)
                            throw new WebException(String.Format("The remote server returned an error: ({0}) {1}.",
                                status, response.ReasonPhrase), null, WebExceptionStatus.ProtocolError, 
#pragma warning disable CS0618
                                new StatusResponse(response.StatusCode));
#pragma warning restore CS0618
                    }
                }
                catch (Exception ex) when (attempt < attempts && !(ex is WebException failed && failed.Status == WebExceptionStatus.ProtocolError))
                {
                }
            }
        }

        /// <summary>The status of a failed answer, where callers look for it: WebException.Response.</summary>
        private sealed class StatusResponse : HttpWebResponse
        {
            private readonly HttpStatusCode _status;

            [Obsolete("only for WebException.Response")]
            internal StatusResponse(HttpStatusCode status)
            {
                _status = status;
            }

            public override HttpStatusCode StatusCode => _status;
        }

        /// <summary>
        /// Reads a JSON answer into T. A bare (unquoted) string answer is taken as it is, a bare True/False as
        /// a bool, and an empty answer to a bool request as success.
        /// </summary>
        internal static T Read<T>(string body)
        {
            if (String.IsNullOrWhiteSpace(body))
                return typeof(T) == typeof(bool) ? (T)(object)true : default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException) when (typeof(T) == typeof(string) || typeof(T) == typeof(bool))
            {
                return typeof(T) == typeof(string) ? (T)(object)body : (T)(object)Boolean.Parse(body.Trim().Trim('"'));
            }
        }

        /// <summary>multipart/form-data with one file part.</summary>
        internal static HttpContent Multipart(string paramName, string fileName, byte[] data)
        {
            var file = new ByteArrayContent(data ?? new byte[0]);
            file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            var content = new MultipartFormDataContent();
            content.Add(file, paramName, fileName);
            return content;
        }
    }
}
