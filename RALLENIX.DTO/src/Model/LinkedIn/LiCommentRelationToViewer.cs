/*
 * Lists the actions available on a comment as an LiCollection of LiMailboxItemAction.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiCommentRelationToViewer
	{
		public LiCollection<LiMailboxItemAction> availableActions { get; set; }
	}
}
