/*
 * Feed update with a key, a type, content, comment and like collections, and flags. numLikes is a
 * separate long, and nothing keeps it equal to the size of the likes collection.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiUpdate
	{
		public long timestamp { get; set; }
		public string updateKey { get; set; }
		public string updateType { get; set; }
		public LiUpdateContent updateContent { get; set; }
		public bool isCommentable { get; set; }
		public LiCollection<LiUpdateComment> updateComments { get; set; }
		public bool isLikeable { get; set; }
		public bool isLiked { get; set; }
		public LiCollection<LiLike> likes { get; set; }
		public long numLikes { get; set; }
	}
}
