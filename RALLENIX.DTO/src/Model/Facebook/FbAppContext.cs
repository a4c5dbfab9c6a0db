/*
 * Wraps one edge, friends_using_app, which is a paged list of FbUser items.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbAppContext
	{
		[JsonProperty]
		public FbEdge<FbUser> friends_using_app { get; set; }
	}
}
