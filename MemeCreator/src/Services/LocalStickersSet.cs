/*
 * Builds a sticker set from a name prefix: one cover item plus one numbered item per sticker.
 */
using System;
using MemeCreator.Models;

namespace MemeCreator.Services
{
	public class LocalStickersSet
	{
		public LocalStickersSet(string prefix, int counofStickers)
		{
			NamePrefix = prefix;
			CountOfStickers = counofStickers;
			// Property initializers run before this body, so the cover already receives the
			// generated CommunityId.
			Item = new MemeItem(prefix + "_cover", CommunityId);

			Stickers = new MemeItem[counofStickers];
			for (int i = 1; i <= CountOfStickers; i++)
			{
				// Names are zero-padded to three digits while the second argument is not; for
				// example, prefix "cat" and count 2 give "cat_001" with "1" and "cat_002" with
				// "2".
				Stickers[i - 1] = new MemeItem(prefix + "_" + i.ToString("000"), i.ToString());
			}
		}

		public string CommunityId { get; set; } = Guid.NewGuid().ToString("N");

		public string NamePrefix { get; set; }
		public int CountOfStickers { get; set; }

		public MemeItem Item { get; set; }
		public MemeItem[] Stickers { get; set; }
	}
}
