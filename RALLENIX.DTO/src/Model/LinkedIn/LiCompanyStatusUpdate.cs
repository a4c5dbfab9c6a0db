/*
 * Status update whose entire content is one LiShare object.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiCompanyStatusUpdate
	{
		public LiShare share { get; set; }
	}
}
