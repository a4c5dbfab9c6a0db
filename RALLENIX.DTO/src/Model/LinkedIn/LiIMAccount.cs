/*
 * Account record with id, imAccountName and imAccountType, all stored as strings.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiIMAccount
	{
		public string id { get; set; }
		public string imAccountName { get; set; }
		public string imAccountType { get; set; }
	}
}
