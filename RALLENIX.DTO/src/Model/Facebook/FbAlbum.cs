/*
 * Album record that Json.NET reads from and writes to JSON. Each bare [JsonProperty] maps the
 * snake_case C# name, as written, to the identical JSON key. Comments, likes and photos arrive as
 * FbEdge lists with paging, and the owner and place arrive as nested objects.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbAlbum
	{
		[JsonProperty]
		public string id { get; set; }
		[JsonProperty]
		public FbEdge<FbComment> comments { get; set; }
		[JsonProperty]
		public bool can_upload { get; set; }
		/// <summary>
		/// count stays 0 when the key is absent, so a missing count reads the same as an album that
		/// reports zero items.
		/// </summary>
		[JsonProperty]
		public int count { get; set; }
		[JsonProperty]
		public string cover_photo { get; set; }
		/// <summary>
		/// DateTime is a value type, so a missing created_time leaves DateTime.MinValue rather than
		/// null; updated_time behaves the same way.
		/// </summary>
		[JsonProperty]
		public DateTime created_time { get; set; }
		[JsonProperty]
		public string description { get; set; }
		[JsonProperty]
		public FbProfile from { get; set; }
		[JsonProperty]
		public FbEdge<FbLike> likes { get; set; }
		[JsonProperty]
		public string link { get; set; }
		[JsonProperty]
		public string location { get; set; }
		[JsonProperty]
		public string name { get; set; }
		[JsonProperty]
		public FbEdge<FbPhoto> photos { get; set; }
		[JsonProperty]
		public FbPicture picture { get; set; }
		[JsonProperty]
		public FbPage place { get; set; }
		[JsonProperty]
		public string privacy { get; set; }
		[JsonProperty]
		public string type { get; set; }
		[JsonProperty]
		public DateTime updated_time { get; set; }
	}
}
