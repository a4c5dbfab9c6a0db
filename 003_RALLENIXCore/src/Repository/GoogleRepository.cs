namespace RALLENIX.Core.Repository
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Request;

    using RALLENIX.DTO.Interfaces;
    using RALLENIX.DTO.Model;

    /// <summary>Google URL shortener: POST {"longUrl" : "..."} answers {"id" : "short url", "longUrl" : "..."}.</summary>
    public class GoogleRepository
    {
        private const string SHORTENER_URL = "https://www.googleapis.com/urlshortener/v1/url?key=";

        private const string API_KEY = "YOUR_GOOGLE_API_KEY";

        private static readonly HttpClient client = new HttpClient();

        public void ShortenUrl(RequestCallback<GoogleShortenedURLResponse> callback, ErrorCallback errorCallback, byte[] body)
        {
            _ = this.Answer(callback, errorCallback, body);
        }

        // exactly one of the two callbacks, once
        private async Task Answer(RequestCallback<GoogleShortenedURLResponse> callback, ErrorCallback errorCallback, byte[] body)
        {
            GoogleShortenedURLResponse result;
            try
            {
                var content = new ByteArrayContent(body);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                using (var response = await client.PostAsync(BaseAddress.Apply(SHORTENER_URL + API_KEY), content))
                {
                    string answer = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        throw new HttpRequestException((int)response.StatusCode + " (" + response.ReasonPhrase + "): " + answer, null, response.StatusCode);
                    result = JsonConvert.DeserializeObject<GoogleShortenedURLResponse>(answer);
                }
            }
            catch (Exception error)
            {
                errorCallback(error);
                return;
            }

            callback(result);
        }
    }
}
