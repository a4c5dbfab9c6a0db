/*
 * Holds just an application name as a string, which is null when not supplied.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiApplication
	{
		public string name { get; set; }
	}
}
