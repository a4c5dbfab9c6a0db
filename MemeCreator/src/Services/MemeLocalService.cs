/*
 * Serves meme sticker sets from data built into the app, with no network access, by overriding the
 * base service. With no community id it returns one entry per set. With an id it returns that
 * set's stickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MemeCreator.Models;
using RALLENIX.DTO.Mongo;

namespace MemeCreator.Services
{
	public class MemeLocalService : MemeService
	{
		/// <summary>
		/// Each set is built from a name and a number. GetSets and GetAllMemes read only Item,
		/// CommunityId and Stickers from these sets.
		/// </summary>
		private LocalStickersSet[] Sets = new[] {new LocalStickersSet("accessoires", 25),
			new LocalStickersSet("glasses", 26), new LocalStickersSet("halloween", 40),
			new LocalStickersSet("hats", 37), new LocalStickersSet("littlemonsters", 31),
			new LocalStickersSet("smiles", 22), new LocalStickersSet("watercolor", 25),
			new LocalStickersSet("newyear", 38)
		};

		public MemeLocalService ()
		{
		}

		public override bool UseInternet {
			get {
				return false;
			}
		}

		public async override Task<List<MemeItem>> GetAllMemes (string communityId, bool cached, Account currentAccount)
		{
			if (string.IsNullOrEmpty (communityId))
				return GetSets ();
			
			// First throws InvalidOperationException if no set has a matching CommunityId.
			// Task.FromResult wraps the synchronous result, and the cached and currentAccount
			// arguments are ignored.
			return await Task.FromResult (Sets.First (x => x.CommunityId == communityId).Stickers.ToList ());
		}

		private List<MemeItem> GetSets ()
		{
			return Sets.Select (s => s.Item).ToList ();
		}
	}
}
