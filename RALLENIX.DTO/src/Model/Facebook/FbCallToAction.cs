/*
 * Keeps only context, typed object, so Json.NET stores it as an untyped JToken.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbCallToAction
	{
		[JsonProperty]
		public object context { get; set; }
	}
}
