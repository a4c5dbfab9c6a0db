/*
 * Holds only the skill name as a string.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiSkillDetails
	{
		public string name { get; set; }
	}
}
