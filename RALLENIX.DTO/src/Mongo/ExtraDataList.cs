/*
 * Keeps a string-to-string dictionary of extra data under a string Id.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class ExtraDataList
    {
        public string Id { get; set; }

        public Dictionary<string, string> ListOfData { get; set; }
    }
}
