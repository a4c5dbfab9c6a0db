/*
 * Holds work-history entries for the FbUser.work list. Employer, location and position reuse
 * FbPage, and the dates stay as unparsed strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbWork
    {
        [JsonProperty]
        public FbPage employer { get; set; }
        [JsonProperty]
        public FbPage location { get; set; }
        [JsonProperty]
        public FbPage position { get; set; }
        [JsonProperty]
        public string start_date { get; set; }
        [JsonProperty]
        public string end_date { get; set; }
        [JsonProperty]
        public List<FbProject> projects { get; set; }
    }    
    /// <summary>
    /// Unlike the other Fb types, id is a long here, so a non-numeric id in the JSON would fail to
    /// convert.
    /// </summary>
    public class FbWorkNetwork
    {
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public long id { get; set; }
    }
}
