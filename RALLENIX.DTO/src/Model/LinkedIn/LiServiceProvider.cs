/*
 * Holds a service provider name as a single string.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiServiceProvider
	{
		public string name { get; set; }
	}
}
