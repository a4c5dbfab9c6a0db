/*
 * Post model combining type and category codes, the creator, text, a long creationTimestamp and
 * the viewer relation. Likes and comments come as LiCollection wrappers, and a link attachment
 * completes it.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPost
	{
		public string id { get; set; }
		public LiCodeName type { get; set; }
		public LiCodeName category { get; set; }
		public LiPerson creator { get; set; }
		public string title { get; set; }
		public string summary { get; set; }
		public long creationTimestamp { get; set; }
		public LiPostRelationToViewer relationToViewer { get; set; }
		public LiCollection<LiLike> likes { get; set; }
		public LiCollection<LiComment> comments { get; set; }
		public LiPostAttachment attachment { get; set; }
		public string siteGroupPostUrl { get; set; }
	}
}
