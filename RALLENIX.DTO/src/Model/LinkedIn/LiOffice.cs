/*
 * Holds a single name string for an office.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiOffice
	{
		public string name { get; set; }
	}
}
