/*
 * Person-change update holding the person, the action, and the old and new LiPosition values side
 * by side.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiCompanyPersonUpdate
	{
		public LiPerson person { get; set; }
		public LiCodeName action { get; set; }
		public LiPosition oldPosition { get; set; }
		public LiPosition newPosition { get; set; }
	}
}
