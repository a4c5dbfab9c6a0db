/*
 * Viewer state in which isFollowing and isLiked are strings rather than bools, plus the available
 * actions.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPostRelationToViewer
	{
		public string isFollowing { get; set; }
		public string isLiked { get; set; }
		public LiCollection<LiMailboxItemAction> availableActions { get; set; }
	}
}
