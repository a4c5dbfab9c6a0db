namespace RALLENIX.DTO.Model
{
    /// <summary>
    /// Answer of the URL shortener: id is the short URL.
    /// </summary>
    public class GoogleShortenedURLResponse
    {
        public string id { get; set; }
    }
}
