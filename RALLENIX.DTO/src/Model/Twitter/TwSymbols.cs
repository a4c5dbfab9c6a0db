/*
 * Model of a symbol entity: its text plus integer indices, with no JsonProperty attributes.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwSymbols
    {
        public List<int> indices { get; set; }

        public string text { get; set; }
    }
}
