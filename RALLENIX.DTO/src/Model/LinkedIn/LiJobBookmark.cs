/*
 * Bookmark state for a job: applied and saved flags, a long saved timestamp and the job itself.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiJobBookmark
	{
		public bool isApplied { get; set; }
		public bool isSaved { get; set; }
		public long savedTimestamp { get; set; }
		public LiJob job { get; set; }
	}
}
