/*
 * Publication with a title, a publisher, authors as an LiCollection of LiAuthor, an LiDate, a url
 * and a summary.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPublication
	{
		public string id { get; set; }
		public string title { get; set; }
		public LiPublisher publisher { get; set; }
		public LiCollection<LiAuthor> authors { get; set; }
		public LiDate date { get; set; }
		public string url { get; set; }
		public string summary { get; set; }
	}
}
