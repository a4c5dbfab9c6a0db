/*
 * Holds the cursors object and the next and previous strings of a paged result; either string is
 * null when its key is absent.
 */
using Newtonsoft.Json;

namespace RALLENIX.DTO.Model.Facebook
{
    public class FbPaging
    {
        [JsonProperty]
        public Cursors cursors { get; set; }
        [JsonProperty]
        public string next { get; set; }
        [JsonProperty]
        public string previous { get; set; }
    }
}
