/*
 * Patent record with the number kept as a string, status and office as objects, inventors as an
 * LiCollection of LiAuthor, and an LiDate.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPatent
	{
		public string id { get; set; }
		public string title { get; set; }
		public string summary { get; set; }
		public string number { get; set; }
		public LiStatus status { get; set; }
		public LiOffice office { get; set; }
		public LiCollection<LiAuthor> inventors { get; set; }
		public LiDate date { get; set; }
		public string url { get; set; }
	}
}
