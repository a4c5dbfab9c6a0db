/*
 * Holds the publisher name as a single string.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPublisher
	{
		public string name { get; set; }
	}
}
