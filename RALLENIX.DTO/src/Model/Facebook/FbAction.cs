/*
 * Holds a name and a link string, each mapped by Json.NET under its own property name.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbAction
	{
		[JsonProperty]
		public string name { get; set; }
		[JsonProperty]
		public string link { get; set; }
	}
}
