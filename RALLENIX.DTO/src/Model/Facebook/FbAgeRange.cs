/*
 * Carries integer min and max bounds; a key missing from the JSON leaves that bound at 0.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbAgeRange
	{
		[JsonProperty]
		public int min { get; set; }
		[JsonProperty]
		public int max { get; set; }
	}
}
