/*
 * Comment model mapped by Json.NET, carrying the author, text, tagged profiles, permission flags,
 * counts and a likes edge. It refers to its own type through parent, so a reply can hold another
 * comment as a nested object when the JSON includes one.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbComment
	{
		[JsonProperty]
		public string id { get; set; }
		[JsonProperty]
		public FbAttachment attachment { get; set; }
		[JsonProperty]
		public bool can_comment { get; set; }
		[JsonProperty]
		public bool can_remove { get; set; }
		[JsonProperty]
		public bool can_hide { get; set; }
		[JsonProperty]
		public bool can_like { get; set; }
		/// <summary>
		/// Counts are plain ints that stay 0 when absent. like_count and the likes edge are
		/// separate fields, and nothing here keeps them equal.
		/// </summary>
		[JsonProperty]
		public int comment_count { get; set; }

		[JsonProperty]
		public DateTime created_time { get; set; }
		[JsonProperty]
		public FbUser from { get; set; }
		[JsonProperty]
		public bool is_hidden { get; set; }
		[JsonProperty]
		public int like_count { get; set; }
		[JsonProperty]
		public string message { get; set; }
		[JsonProperty]
		public List<FbProfile> message_tags { get; set; }
		/// <summary>
		/// The verbatim name maps to the JSON key object; because the type is object, the value
		/// becomes a JToken at run time.
		/// </summary>
		[JsonProperty]
		public object @object { get; set; }
		/// <summary>
		/// Stays null when the JSON omits it, so check for null before walking up the chain of
		/// parents.
		/// </summary>
		[JsonProperty]
		public FbComment parent { get; set; }
		[JsonProperty]
		public bool user_likes { get; set; }

		[JsonProperty]
		public FbEdge<FbLike> likes { get; set; }
	}
}
