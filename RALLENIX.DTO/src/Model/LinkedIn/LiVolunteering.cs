/*
 * Wraps the volunteer experiences in a single LiCollection.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiVolunteering
	{
		public LiCollection<LiVolunteerExperience> volunteerExperiences { get; set; }
	}
}
