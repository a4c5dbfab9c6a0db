/*
 * Recommendation linking recommender and recommendee LiPerson objects, with a type code, the full
 * text, a separate snippet and a web URL.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiRecommendation
	{
		public string id { get; set; }
		public LiCodeName recommendationType { get; set; }
		public string recommendationText { get; set; }
		public LiPerson recommender { get; set; }
		public LiPerson recommendee { get; set; }
		public string recommendationSnippet { get; set; }
		public string webUrl { get; set; }
	}
}
