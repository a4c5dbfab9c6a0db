/*
 * Education entry in which school, year and each concentration are FbPage objects rather than
 * text; type is the only string member.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbEducation
	{
		[JsonProperty]
		public FbPage school { get; set; }
		[JsonProperty]
		public FbPage year { get; set; }
		[JsonProperty]
		public List<FbPage> concentration { get; set; }
		[JsonProperty]
		public string type { get; set; }
	}
}
