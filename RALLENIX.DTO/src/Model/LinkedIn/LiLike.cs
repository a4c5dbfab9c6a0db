/*
 * A like, identified only by the LiPerson who gave it.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiLike
	{
		public LiPerson person { get; set; }
	}
}
