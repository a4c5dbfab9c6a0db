/*
 * Holds a single numeric id stored as a long, which is 0 when absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbCollegeNetwork
	{
		[JsonProperty]
		public long id { get; set; }
	}
}
