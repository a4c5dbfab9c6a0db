/*
 * Author entry with a string id and name, plus an LiPerson that may be null.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiAuthor
	{
		public string id { get; set; }
		public string name { get; set; }
		public LiPerson person { get; set; }
	}
}
