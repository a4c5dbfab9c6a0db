/*
 * Suggestion lists, each an LiCollection, for companies, industries, people and news sources.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiSuggestions
	{
		public LiCollection<LiCompany> companies { get; set; }
		public LiCollection<LiIndustry> industries { get; set; }
		public LiCollection<LiPerson> people { get; set; }
		public LiCollection<LiNewsSource> newsSources { get; set; }
	}
}
