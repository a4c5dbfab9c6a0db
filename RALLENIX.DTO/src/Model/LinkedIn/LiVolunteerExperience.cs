/*
 * Volunteer entry with a role, organization, cause, description, and LiDate start and end; endDate
 * is a reference and may be null.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiVolunteerExperience
	{
		public string id { get; set; }
		public string role { get; set; }
		public LiOrganization organization { get; set; }
		public LiCause cause { get; set; }
		public string description { get; set; }
		public LiDate startDate { get; set; }
		public LiDate endDate { get; set; }
	}
}
