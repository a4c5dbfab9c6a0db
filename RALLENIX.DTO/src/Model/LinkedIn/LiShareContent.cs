/*
 * Shared link content: a title, a description and six URL strings (eyebrow, resolved, shortened,
 * submitted image, submitted and thumbnail), none of them parsed here.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiShareContent
	{
		public string title { get; set; }
		public string description { get; set; }
		public string eyebrowUrl { get; set; }
		public string resolvedUrl { get; set; }
		public string shortenedUrl { get; set; }
		public string submittedImageUrl { get; set; }
		public string submittedUrl { get; set; }
		public string thumbnailUrl { get; set; }
	}
}
