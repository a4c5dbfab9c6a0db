/*
 * Status with a string id and a string name.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiStatus
	{
		public string id { get; set; }
		public string name { get; set; }
	}
}
