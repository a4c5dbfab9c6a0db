/*
 * Holds only the language name as a string.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiLanguageDetails
	{
		public string name { get; set; }
	}
}
