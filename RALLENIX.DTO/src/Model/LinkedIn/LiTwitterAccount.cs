/*
 * Holds a single string, providerAccountName.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiTwitterAccount
	{
		public string providerAccountName { get; set; }
	}
}
