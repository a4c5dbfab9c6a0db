/*
 * Holds a single organization name string.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiOrganization
	{
		public string name { get; set; }
	}
}
