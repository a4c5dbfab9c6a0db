/*
 * Attachment model whose subattachments edge holds further FbAttachment objects, so the type nests
 * to whatever depth the JSON does.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbAttachment
	{
		[JsonProperty]
		public string description { get; set; }
		[JsonProperty]
		public List<FbProfile> description_tags { get; set; }
		[JsonProperty]
		public FbStoryAttachmentMedia media { get; set; }
		/// <summary>
		/// Each nested attachment may carry its own subattachments, so code that walks this tree
		/// must recurse and handle a null edge at every level.
		/// </summary>
		[JsonProperty]
		public FbEdge<FbAttachment> subattachments { get; set; }
		[JsonProperty]
		public FbStoryAttachmentTarget target { get; set; }
		[JsonProperty]
		public string title { get; set; }
		[JsonProperty]
		public string type { get; set; }
		[JsonProperty]
		public string url { get; set; }
	}
}
