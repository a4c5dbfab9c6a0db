/*
 * Names the editor, plus the action and the edited profileField, both given as LiCodeName values.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiCompanyProfileUpdate
	{
		public LiPerson editor { get; set; }
		public LiCodeName action { get; set; }
		public LiCodeName profileField { get; set; }
	}
}
