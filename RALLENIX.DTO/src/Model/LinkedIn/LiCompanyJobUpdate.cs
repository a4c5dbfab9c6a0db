/*
 * Pairs an LiJob with an action given as an LiCodeName.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiCompanyJobUpdate
	{
		public LiJob job { get; set; }
		public LiCodeName action { get; set; }
	}
}
