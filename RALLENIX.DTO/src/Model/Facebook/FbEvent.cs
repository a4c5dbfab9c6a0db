/*
 * Event model mapped by Json.NET, with the owner, parent group, venue, cover and picture as nested
 * objects. Times are DateTime values, while timezone and is_date_only are kept as separate fields.
 */
using Newtonsoft.Json;
using System;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbEvent
	{
		[JsonProperty]
		public string id { get; set; }
		[JsonProperty]
		public FbCoverPhoto cover { get; set; }
		[JsonProperty]
		public string description { get; set; }
		/// <summary>
		/// A missing end_time leaves DateTime.MinValue, so check for that value, not null, before
		/// comparing end_time with start_time.
		/// </summary>
		[JsonProperty]
		public DateTime end_time { get; set; }
		[JsonProperty]
		public bool is_date_only { get; set; }
		[JsonProperty]
		public string location { get; set; }
		[JsonProperty]
		public string name { get; set; }
		[JsonProperty]
		public FbProfile owner { get; set; }
		[JsonProperty]
		public FbGroup parent_group { get; set; }
		[JsonProperty]
		public FbPicture picture { get; set; }
		[JsonProperty]
		public string privacy { get; set; }
		[JsonProperty]
		public DateTime start_time { get; set; }
		[JsonProperty]
		public string ticket_uri { get; set; }
		/// <summary>
		/// timezone is only a string, and nothing here applies it to the DateTime fields;
		/// rsvp_status below is likewise free text.
		/// </summary>
		[JsonProperty]
		public string timezone { get; set; }
		[JsonProperty]
		public DateTime updated_time { get; set; }
		[JsonProperty]
		public FbVenue venue { get; set; }
		[JsonProperty]
		public string rsvp_status { get; set; }
	}
}
