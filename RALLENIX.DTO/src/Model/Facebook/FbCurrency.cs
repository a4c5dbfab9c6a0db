/*
 * Currency rates are stored as float, which keeps only about seven significant digits, so a rate
 * such as 1.23456789 is stored rounded. currency_offset is an int that defaults to 0.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbCurrency
	{
		[JsonProperty]
		public string user_currency { get; set; }
		[JsonProperty]
		public float currency_exchange { get; set; }
		[JsonProperty]
		public float currency_exchange_inverse { get; set; }
		[JsonProperty]
		public float usd_exchange { get; set; }
		[JsonProperty]
		public float usd_exchange_inverse { get; set; }
		[JsonProperty]
		public int currency_offset { get; set; }
	}
}
