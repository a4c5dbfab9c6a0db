/*
 * Wraps an action code and the originalUpdate it refers to, which is itself a full LiUpdate.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiUpdateAction
	{
		public LiCodeName action { get; set; }
		public LiUpdate originalUpdate { get; set; }
	}
}
