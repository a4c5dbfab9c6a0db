/*
 * Position with a title, summary, LiDate start and end, and a company; the isCurrent flag is set
 * separately from endDate.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPosition
	{
		public string id { get; set; }
		public string title { get; set; }
		public string summary { get; set; }
		public LiDate startDate { get; set; }
		public LiDate endDate { get; set; }
		public bool isCurrent { get; set; }
		public LiCompany company { get; set; }
	}
}
