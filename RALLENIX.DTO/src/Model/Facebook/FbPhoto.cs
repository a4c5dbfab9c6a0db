/*
 * One photo with its album, author, place, sizes, image renditions, tags, likes and comments,
 * bound by Json.NET to keys of the same names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPhoto
    {
		[JsonProperty]
		public string id { get; set; }

		[JsonProperty]
		public FbAlbum album { get; set; }

		[JsonProperty]
		public FbEdge<FbComment> comments { get; set; }

		/// <summary>
		/// A DateTime, so an absent backdated_time reads as DateTime.MinValue and an explicit JSON
		/// null makes Json.NET throw.
		/// </summary>
		[JsonProperty]
		public DateTime backdated_time { get; set; }

		[JsonProperty]
		public string backdated_time_granularity { get; set; }

		[JsonProperty]
		public DateTime created_time { get; set; }

		[JsonProperty]
		public FbProfile from { get; set; }

		[JsonProperty]
		public int height { get; set; }

		[JsonProperty]
		public string icon { get; set; }

		[JsonProperty]
		public List<FbImageSource> images { get; set; }

		[JsonProperty]
		public FbEdge<FbLike> likes { get; set; }

		[JsonProperty]
		public string link { get; set; }

		[JsonProperty]
		public string name { get; set; }

		[JsonProperty]
		public List<FbNameTag> name_tags { get; set; }

		[JsonProperty]
		public string page_story_id { get; set; }

		/// <summary>
		/// picture and source are plain strings here, unlike the nested picture object that FbLike
		/// uses.
		/// </summary>
		[JsonProperty]
		public string picture { get; set; }

		[JsonProperty]
		public FbPage place { get; set; }

		[JsonProperty]
		public string source { get; set; }

		[JsonProperty]
		public FbEdge<FbTaggableSubject> tags { get; set; }

		/// <summary>
		/// A string, unlike created_time, so the raw text is kept and never parsed into a DateTime.
		/// </summary>
		[JsonProperty]
		public string updated_time { get; set; }

		[JsonProperty]
		public int width { get; set; }
    }
}
