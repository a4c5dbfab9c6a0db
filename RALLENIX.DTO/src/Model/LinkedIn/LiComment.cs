/*
 * Comment with an id, text, a creator, a long creationTimestamp and a relationToViewer holding the
 * actions open to the viewer.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiComment
	{
		public string id { get; set; }
		public string text { get; set; }
		public LiPerson creator { get; set; }
		public long creationTimestamp { get; set; }
		public LiCommentRelationToViewer relationToViewer { get; set; }
	}
}
