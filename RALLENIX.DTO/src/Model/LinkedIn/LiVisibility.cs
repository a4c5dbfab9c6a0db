/*
 * Visibility given as a single code string.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiVisibility
	{
		public string code { get; set; }
	}
}
