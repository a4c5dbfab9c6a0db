/*
 * Models a page with its descriptive strings, counters, flags and nested objects for location,
 * hours, parking, payment, restaurant details, cover, picture and context. Several members are
 * themselves FbPage, so one page can carry others nested inside it. Json.NET binds each property
 * to the key of the same name. When a key is missing, value-typed members fall back to 0 or false
 * and reference members to null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPage
    {
        [JsonProperty]
        public string id { get; set; }
        [JsonProperty]
        public string about { get; set; }
        [JsonProperty]
        public string attire { get; set; }
        [JsonProperty]
        public string band_members { get; set; }
        /// <summary>
        /// Self-typed: Json.NET builds a new FbPage for each nested object. If an instance is ever
        /// made to point back to itself, serializing it fails under Json.NET's default
        /// reference-loop handling.
        /// </summary>
        [JsonProperty]
        public FbPage best_page { get; set; }
        [JsonProperty]
        public string birthday { get; set; }
        [JsonProperty]
        public string booking_agent { get; set; }
        [JsonProperty]
        public bool can_post { get; set; }
        [JsonProperty]
        public string category { get; set; }
        /// <summary>
        /// Each category entry becomes a full FbPage; keys missing from an entry leave the matching
        /// properties null, 0 or false.
        /// </summary>
        [JsonProperty]
        public List<FbPage> category_list { get; set; }
        /// <summary>
        /// Counters such as this one read 0 when the key is absent, so a 0 does not tell a real
        /// zero from a missing field.
        /// </summary>
        [JsonProperty]
        public int checkins { get; set; }
        [JsonProperty]
        public string company_overview { get; set; }
        [JsonProperty]
        public FbCoverPhoto cover { get; set; }
        [JsonProperty]
        public FbPageContext context { get; set; }
        [JsonProperty]
        public string current_location { get; set; }
        [JsonProperty]
        public string description { get; set; }
        [JsonProperty]
        public string directed_by { get; set; }
        [JsonProperty]
        public string founded { get; set; }
        [JsonProperty]
        public string general_info { get; set; }
        [JsonProperty]
        public string general_manager { get; set; }
        [JsonProperty]
        public string global_brand_page_name { get; set; }
        [JsonProperty]
        public FbPage global_brand_parent_page { get; set; }
        [JsonProperty]
        public FbPage hometown { get; set; }
        /// <summary>
        /// Arrives as a nested object and is mapped onto FbHours with its per-day string slots.
        /// </summary>
        [JsonProperty]
        public FbHours hours { get; set; }
        [JsonProperty]
        public string impressum { get; set; }
        /// <summary>
        /// These four flags default to false when absent, so false alone does not prove the page
        /// reported it.
        /// </summary>
        [JsonProperty]
        public bool is_permanently_closed { get; set; }
        [JsonProperty]
        public bool is_published { get; set; }
        [JsonProperty]
        public bool is_unclaimed { get; set; }
        [JsonProperty]
        public bool is_verified { get; set; }
        [JsonProperty]
        public int likes { get; set; }
        [JsonProperty]
        public string link { get; set; }
        [JsonProperty]
        public FbLocation location { get; set; }
        [JsonProperty]
        public string mission { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string name_with_location_descriptor { get; set; }
        [JsonProperty]
        public FbParking parking { get; set; }
        [JsonProperty]
        public FbPaymentOptions payment_options { get; set; }
        [JsonProperty]
        public string phone { get; set; }
        [JsonProperty]
        public FbPicture picture { get; set; }
        [JsonProperty]
        public string press_contact { get; set; }
        [JsonProperty]
        public string price_range { get; set; }
        [JsonProperty]
        public FbRestaurantServices restaurant_services { get; set; }
        [JsonProperty]
        public FbRestaurantSpecialties restaurant_specialties { get; set; }
        [JsonProperty]
        public int talking_about_count { get; set; }
        [JsonProperty]
        public string username { get; set; }
        [JsonProperty]
        public string website { get; set; }
        [JsonProperty]
        public int were_here_count { get; set; }
    }
}
