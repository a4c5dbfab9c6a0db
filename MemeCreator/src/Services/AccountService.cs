/*
 * Returns a list holding a single fixed account whose id is "1".
 */
using System.Collections.Generic;
using RALLENIX.DTO.Mongo;

namespace MemeCreator.Services
{
	public class AccountService
	{
		public List<Account> GetAccounts()
		{
			var res = new List<Account>();
			res.Add(new Account { _id = "1", NetworkType = "RALLENIX" });

			return res;
		}
	}
}
