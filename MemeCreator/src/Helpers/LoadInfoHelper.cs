/*
 * Builds paging descriptors that start loading each account's posts from the beginning.
 */
using System.Collections.Generic;
using System.Linq;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Mongo;

namespace MemeCreator.Helpers
{
    public static class LoadInfoHelper
    {
        public static List<LoadInfo> CreateLoadInfos(List<Account> accounts)
        {
            // Cursor "0" marks the first page; one LoadInfo per account, in the same order. An
            // empty list gives an empty list, and a null list throws.
            return accounts.Select(a => new LoadInfo {Cursor = "0", AccountId = a._id}).ToList();
        }

        public static LoadInfo CreateLoadInfo(Account account)
        {
            return new LoadInfo {Cursor = "0", AccountId = account._id};
        }
    }
}
