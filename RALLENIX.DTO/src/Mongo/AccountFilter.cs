/*
 * Holds a named account filter with its own enabled and default flags and a list of AccountInfo
 * entries, each an account id with a separate enabled flag.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class AccountFilter : Collection
    {
        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsDefault { get; set; }

        public List<AccountInfo> AccountList { get; set; }
    }

    public class AccountInfo
    {
        public string AccountId { get; set; }

        public bool IsEnabled { get; set; }
    }
}
