/*
 * Language entry that joins an id with a language-details object and a proficiency object.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiLanguage
	{
		public string id { get; set; }
		public LiLanguageDetails language { get; set; }
		public LiProficiency proficiency { get; set; }
	}
}
