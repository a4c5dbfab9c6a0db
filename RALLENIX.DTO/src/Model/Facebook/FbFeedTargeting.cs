/*
 * Audience filter model that holds age bounds as ints and most criteria as lists of integer codes.
 * country and college_majors are string lists, and the college and work networks are lists of
 * objects. Json.NET maps each bare [JsonProperty] to its exact snake_case key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbFeedTargeting
	{
		/// <summary>
		/// Ages default to 0 when absent, so an omitted bound reads as 0, and nothing checks that
		/// age_min is no greater than age_max.
		/// </summary>
		[JsonProperty]
		public int age_max { get; set; }
		[JsonProperty]
		public int age_min { get; set; }
		[JsonProperty]
		public List<int> cities { get; set; }
		[JsonProperty]
		public List<string> college_majors { get; set; }
		[JsonProperty]
		public List<FbCollegeNetwork> college_networks { get; set; }
		[JsonProperty]
		public List<int> college_years { get; set; }
		/// <summary>
		/// country holds strings, while cities and regions hold ints; a missing key (null) and an
		/// empty list are different states.
		/// </summary>
		[JsonProperty]
		public List<string> country { get; set; }
		[JsonProperty]
		public List<int> education_statuses { get; set; }
		[JsonProperty]
		public List<int> genders { get; set; }
		[JsonProperty]
		public List<int> interested_in { get; set; }
		[JsonProperty]
		public List<int> locales { get; set; }
		[JsonProperty]
		public List<int> regions { get; set; }
		[JsonProperty]
		public List<int> relationship_statuses { get; set; }
		[JsonProperty]
		public List<FbWorkNetwork> work_networks { get; set; }
	}
}
