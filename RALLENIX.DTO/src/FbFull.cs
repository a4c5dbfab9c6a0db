/*
 * Json.NET models for pieces of a social network API reply: paging cursors, accepted payment
 * cards, audience restrictions and a count summary. [JsonProperty] is given no name, so each
 * lowercase property name is also its JSON key.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO
{
	public class FbCursors
	{
		[JsonProperty]
		public string after { get; set; }

		[JsonProperty]
		public string before { get; set; }
	}

	public class FbPaymentOptions
	{
		[JsonProperty]
		public bool amex { get; set; }

		[JsonProperty]
		public bool cash_only { get; set; }

		[JsonProperty]
		public bool discover { get; set; }

		[JsonProperty]
		public bool mastercard { get; set; }

		[JsonProperty]
		public bool visa { get; set; }
	}

	public class FbRestriction
	{
		[JsonProperty]
		public string type { get; set; }

		[JsonProperty]
		public string location { get; set; }

		[JsonProperty]
		public string age { get; set; }
	}

	public class FbSummary
	{
		[JsonProperty]
		public int total_count { get; set; }

		[JsonProperty]
		public string social_sentence { get; set; }
	}
}
