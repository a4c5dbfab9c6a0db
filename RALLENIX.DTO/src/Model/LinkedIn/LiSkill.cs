/*
 * Skill entry pairing an id with an LiSkillDetails object.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiSkill
	{
		public string id { get; set; }
		public LiSkillDetails skill { get; set; }
	}
}
