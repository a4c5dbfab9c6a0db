/*
 * Share with comment text, an author, content, visibility and source, plus a long timestamp that
 * stays 0 when absent.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiShare
	{
		public string id { get; set; }
		public string comment { get; set; }
		public LiPerson author { get; set; }
		public LiShareContent content { get; set; }
		public LiVisibility visibility { get; set; }
		public LiShareSource source { get; set; }
		public long timestamp { get; set; }
	}
}
