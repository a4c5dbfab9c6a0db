/*
 * Wraps a single string, name, for a cause.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiCause
	{
		public string name { get; set; }
	}
}
