/*
 * Link preview data for a post: the domain, content and image URLs, a summary and a title, all
 * stored as strings.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPostAttachment
	{
		public string contentDomain { get; set; }
		public string contentUrl { get; set; }
		public string imageUrl { get; set; }
		public string summary { get; set; }
		public string title { get; set; }
	}
}
