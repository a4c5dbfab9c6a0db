/*
 * Application settings and statistics held as a flat Json.NET model. Most members are strings or
 * string lists, with a few booleans, two longs and nested objects for context, store links and
 * restrictions. Every property carries a bare [JsonProperty], so each JSON key equals the C# name
 * exactly. Nothing here validates or converts values: missing reference members stay null, and
 * missing value members stay false or 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbApp
	{
		[JsonProperty]
		public string id { get; set; }
		[JsonProperty]
		public string android_key_hash { get; set; }
		[JsonProperty]
		public List<string> app_domains { get; set; }
		[JsonProperty]
		public string auth_dialog_data_help_url { get; set; }
		[JsonProperty]
		public string auth_dialog_headline { get; set; }
		[JsonProperty]
		public string auth_dialog_perms_explanation { get; set; }
		[JsonProperty]
		public string auth_referral_default_activity_privacy { get; set; }
		/// <summary>
		/// Booleans default to false when absent, so a missing flag reads the same as one that is
		/// explicitly false.
		/// </summary>
		[JsonProperty]
		public bool auth_referral_enabled { get; set; }
		[JsonProperty]
		public List<string> auth_referral_extended_perms { get; set; }
		[JsonProperty]
		public List<string> auth_referral_friend_perms { get; set; }
		[JsonProperty]
		public List<string> auth_referral_user_perms { get; set; }
		[JsonProperty]
		public string auth_referral_response_type { get; set; }
		[JsonProperty]
		public bool canvas_fluid_height { get; set; }
		[JsonProperty]
		public bool canvas_fluid_width { get; set; }
		[JsonProperty]
		public string canvas_url { get; set; }
		[JsonProperty]
		public string category { get; set; }
		[JsonProperty]
		public string company { get; set; }
		[JsonProperty]
		public string contact_email { get; set; }
		[JsonProperty]
		public FbAppContext context { get; set; }
		/// <summary>
		/// Held as a raw long rather than a DateTime, so the JSON must carry a number here, and any
		/// conversion to a date is left to callers.
		/// </summary>
		[JsonProperty]
		public long created_time { get; set; }
		/// <summary>
		/// Numeric, while id above is a string, so the two identifiers are stored in different
		/// forms.
		/// </summary>
		[JsonProperty]
		public long creator_uid { get; set; }
		/// <summary>
		/// Usage counts and ranks are kept as strings, so no numeric parsing happens on read.
		/// Sorting them compares text, which puts "9" after "10".
		/// </summary>
		[JsonProperty]
		public string daily_active_users { get; set; }
		[JsonProperty]
		public string daily_active_users_rank { get; set; }
		[JsonProperty]
		public string deauth_callback_url { get; set; }
		[JsonProperty]
		public string description { get; set; }
		[JsonProperty]
		public string hosting_url { get; set; }
		[JsonProperty]
		public string icon_url { get; set; }
		[JsonProperty]
		public string ios_bundle_id { get; set; }
		[JsonProperty]
		public string iphone_app_store_id { get; set; }
		[JsonProperty]
		public string link { get; set; }
		[JsonProperty]
		public string logo_url { get; set; }
		/// <summary>
		/// Typed as object, so Json.NET fills it with a JToken tree such as a JObject instead of a
		/// fixed class, and callers must inspect it at run time.
		/// </summary>
		[JsonProperty]
		public object migrations { get; set; }
		[JsonProperty]
		public string mobile_web_url { get; set; }
		[JsonProperty]
		public string monthly_active_users { get; set; }
		[JsonProperty]
		public string monthly_active_users_rank { get; set; }
		[JsonProperty]
		public FbStoreUrls object_store_urls { get; set; }
		[JsonProperty]
		public string name { get; set; }
		/// <summary>
		/// The @ prefix lets the C# keyword serve as a property name; the member name, and so its
		/// JSON key, is namespace without the @.
		/// </summary>
		[JsonProperty]
		public string @namespace { get; set; }
		[JsonProperty]
		public string page_tab_default_name { get; set; }
		[JsonProperty]
		public string page_tab_url { get; set; }
		[JsonProperty]
		public string privacy_policy_url { get; set; }
		/// <summary>
		/// Stays null when the key is missing, and is an empty list only when the JSON holds an
		/// empty array.
		/// </summary>
		[JsonProperty]
		public List<FbRestriction> restrictions { get; set; }
		[JsonProperty]
		public string secure_canvas_url { get; set; }
		[JsonProperty]
		public string secure_page_tab_url { get; set; }
		[JsonProperty]
		public string server_ip_whitelist { get; set; }
		[JsonProperty]
		public bool social_discovery { get; set; }
		[JsonProperty]
		public string subcategory { get; set; }
		[JsonProperty]
		public string terms_of_service_url { get; set; }
		[JsonProperty]
		public string user_support_email { get; set; }
		[JsonProperty]
		public string user_support_url { get; set; }
		[JsonProperty]
		public string website_url { get; set; }
		[JsonProperty]
		public string weekly_active_users { get; set; }
	}
}
