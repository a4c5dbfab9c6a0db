/*
 * Update comment with an id, a sequenceNumber, a timestamp, the text and the commenting person.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiUpdateComment
	{
		public string id { get; set; }
		public long sequenceNumber { get; set; }
		public long timestamp { get; set; }
		public string comment { get; set; }
		public LiPerson person { get; set; }
	}
}
