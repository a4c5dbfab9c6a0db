/*
 * Proficiency given as two strings, level and name.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiProficiency
	{
		public string level { get; set; }
		public string name { get; set; }
	}
}
