/*
 * Cover image reference made of an id, a source string and an integer offset_y, which is 0 when
 * absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbCoverPhoto
	{
		[JsonProperty]
		public string id { get; set; }
		[JsonProperty]
		public string source { get; set; }
		[JsonProperty]
		public int offset_y { get; set; }
	}
}
