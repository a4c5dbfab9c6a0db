/*
 * Shortens a URL: the caller's ready-made JSON body is posted to the shortener endpoint with the
 * key appended to the query. HttpTransport reads the answer into GoogleShortenedURLResponse and
 * hands it to callback, or hands any failure to errorCallback.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using RALLENIX.Core.Request;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;

namespace RALLENIX.Core.Repository
{
    /// <summary>Google URL shortener: POST {"longUrl" : "..."} answers {"id" : "short url", "longUrl" : "..."}.</summary>
    public class GoogleRepository
    {
        private const string SHORTENER_URL = "https://www.googleapis.com/urlshortener/v1/url?key=";

        private const string API_KEY = "YOUR_GOOGLE_API_KEY";

        public void ShortenUrl(RequestCallback<GoogleShortenedURLResponse> callback, ErrorCallback errorCallback, byte[] body)
        {
            _ = HttpTransport.Send(callback, errorCallback, () =>
            {
                var content = new ByteArrayContent(body);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // BaseAddress.Apply may send this to another host, keeping the original host, path
                // and key query after the base address.
                return new HttpRequestMessage(HttpMethod.Post, BaseAddress.Apply(SHORTENER_URL + API_KEY)) { Content = content };
            }, HttpTransport.Read<GoogleShortenedURLResponse>);
        }
    }
}
