/*
 * Two strings, hardware and os, each null when missing from the JSON.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbDevice
	{
		[JsonProperty]
		public string hardware { get; set; }
		[JsonProperty]
		public string os { get; set; }
	}
}
