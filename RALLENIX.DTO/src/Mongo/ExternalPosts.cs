/*
 * Wraps a list of ExternalPostInfo, each naming a post id together with the account id and network
 * type it belongs to.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class ExternalPosts
    {
        public List<ExternalPostInfo> ExternalPostInfo { get; set; }
    }

    public class ExternalPostInfo
    {
        public string AccountId { get; set; }

        public string NetworkType { get; set; }

        public string PostId { get; set; }
    }
}
