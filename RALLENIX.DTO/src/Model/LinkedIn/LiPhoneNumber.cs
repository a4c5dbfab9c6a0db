/*
 * A phone number and its type, both free-form strings.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiPhoneNumber
	{
		public string phoneNumber { get; set; }
		public string phoneType { get; set; }
	}
}
