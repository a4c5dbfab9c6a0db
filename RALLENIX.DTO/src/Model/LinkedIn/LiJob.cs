/*
 * Job posting model that gives the posting and expiration times twice, once as LiDate objects and
 * once as long timestamps; nothing here keeps each pair in step.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiJob
	{
		public string id { get; set; }
		public string customerJobCode { get; set; }
		public bool active { get; set; }
		public LiDate postingDate { get; set; }
		public LiDate expirationDate { get; set; }
		/// <summary>
		/// A long, so it reads 0 when not supplied; check it before treating it as a real time.
		/// active likewise reads false when missing.
		/// </summary>
		public long postingTimestamp { get; set; }
		public long expirationTimestamp { get; set; }
		public LiCompany company { get; set; }
		public LiPosition position { get; set; }
		public string skillsAndExperience { get; set; }
		public string descriptionSnippet { get; set; }
		public string description { get; set; }
		public string salary { get; set; }
		public LiPerson jobPoster { get; set; }
		public string referralBonus { get; set; }
		public string siteJobUrl { get; set; }
		public string locationDescription { get; set; }
	}
}
