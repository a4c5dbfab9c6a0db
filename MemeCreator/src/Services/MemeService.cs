/*
 * Builds meme lists either from one community's wall posts or, with no community id, from
 * community avatars plus saved accounts, using the social network helpers. Results are kept in an
 * in-memory dictionary, keyed by community id or "avatars", and saved through DbRepository.
 * DbRepository is also the fallback when the device is offline or a remote fetch yields nothing.
 * CreateMeme posts an image to all accounts and turns the resulting post into a MemeItem.
 * AddPersonalAlbum inserts an account item into the avatars list and updates both the memory and
 * stored copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ExifLib;
using MemeCreator.DAL;
using MemeCreator.Helpers;
using MemeCreator.Models;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Sender;
using RALLENIX.DTO.Mongo;
using XLabs.Ioc;
using Attachment = RALLENIX.DTO.Mongo.Attachment;
using ImageInfo = RALLENIX.DTO.Mongo.ImageInfo;
using RALLENIX.DTO.Model;
using MemeCreator.DAL.Entities;
using RALLENIX.DTO.Model.RALLENIX;

namespace MemeCreator.Services
{
	public class MemeService
	{
		const string AllCountConst = "10000";
		/// <summary>
		/// Keyed by community id, or by AvatarsCacheKey for the top-level list. It is written only
		/// by GetAllMemes and AddPersonalAlbum, and it lives only as long as this service instance.
		/// </summary>
		private Dictionary<string, List<MemeItem>> memeItemsCache = new Dictionary<string, List<MemeItem>>();
		const string AvatarsCacheKey = "avatars";
		/// <summary>
		/// Also the id of the trailing "plus" item that CreatePersonalSetButton appends to the
		/// avatars list.
		/// </summary>
		private const string PersonalSetKey = "PersonalSetPostId";
		private DbRepository _dbRepository;

		public MemeService ()
		{
			_dbRepository = new DbRepository();
		}

		public virtual bool UseInternet {
			get {
				return true;
			}
		}

		public virtual async Task<List<MemeItem>> GetAllMemes (string communityId, bool cached, Account currentAccount)
		{
			AccountService service = new AccountService ();
			List<Account> accounts = service.GetAccounts ();
			List<LoadInfo> infos = LoadInfoHelper.CreateLoadInfos (accounts);
			List<MemeItem> memes = new List<MemeItem>();
            // When offline, the memory cache is skipped and whatever DbRepository saved for the
            // key is returned, or an empty list. Here only a null communityId maps to the avatars
            // key, while the online branch below also treats an empty string that way.
            if(XLabs.Ioc.Resolver.Resolve<XLabs.Platform.Device.IDevice>().Network.InternetConnectionStatus() == XLabs.Platform.Services.NetworkStatus.NotReachable)
            {
                var saveSets = await _dbRepository.GetItems(communityId ?? AvatarsCacheKey);
                return saveSets ?? new List<MemeItem>(); ;
            }

			if (!string.IsNullOrEmpty (communityId)) {
				// With cached false, or with an empty cached list, the set is always fetched
				// again.
				if(cached && memeItemsCache.ContainsKey(communityId) && memeItemsCache[communityId].Any())
				{
					return memeItemsCache[communityId];
				}
				List<GeneralPost> wall = null;
				if(currentAccount != null)
					memes = await GetAccountAlbum(currentAccount);
				else
					wall = await GetWall(accounts, infos, communityId);

                // Falls back to the stored set when nothing was fetched: wall is null and either
                // the album came back null or no account was given. If an account was given and
                // its album loaded, that album becomes the set without being saved to
                // DbRepository.
                if (wall == null && (memes == null || currentAccount == null))
                    memes = await _dbRepository.GetItems(communityId) ?? new List<MemeItem>();
                else if(wall != null)
				{
	                    memes = CreateMemes(wall);
	                    _dbRepository.SaveStickerSet(communityId, memes);
				}
				// Overwrites any earlier entry, so the memory cache holds the latest result, even
				// an empty list.
				if (!memeItemsCache.ContainsKey(communityId))
				{
					memeItemsCache.Add(communityId, memes);
				}
				else
				{
					memeItemsCache[communityId] = memes;
				}
				return memes;
			} else {
				if(cached && memeItemsCache.ContainsKey(AvatarsCacheKey) && memeItemsCache[AvatarsCacheKey] != null && memeItemsCache[AvatarsCacheKey].Any())
				{
					return memeItemsCache[AvatarsCacheKey];
				}

				List<string> listIds = new List<string>();
				// Each post's Text on this fixed community's wall is taken as a community id.
				var res = await GetCommunitiesIdsFromCommunity("-57b2b6e3a3e884f8ac40f798");
				var communityIds =  res;
				if (communityIds == null)
					memes = await _dbRepository.GetItems(AvatarsCacheKey) ?? new List<MemeItem>();
				else
				{
				    listIds.AddRange(communityIds);
					// CreateMemes pairs avatar i with id i. It returns null if the avatar list is
					// null or shorter than the ids, and that null sends this branch to the stored
					// list.
					System.Collections.Generic.List<string> arr = await GetGroupsAvatars (accounts.First (), listIds);
					List<MemeItem> newMemes;
                    newMemes = CreateMemes (listIds, arr);

					if (newMemes != null)
					{
						foreach (var account in _dbRepository.GetAllAccounts())
						{
							newMemes.Add(new MemeItem(account.AvatarUrl, account.SourceNetworkId) { Account = account });
						}
						// The plus button goes last, and AddPersonalAlbum relies on this by
						// inserting new accounts just before the final item.
						newMemes.Add(CreatePersonalSetButton());
						_dbRepository.SaveStickerSet(AvatarsCacheKey, newMemes);
						memes = newMemes;
					}
                    else
					memes = await _dbRepository.GetItems(AvatarsCacheKey) ?? new List<MemeItem>();
				}

				// Remove followed by Add replaces the entry, however memes was obtained.
				memeItemsCache.Remove(AvatarsCacheKey);
				memeItemsCache.Add(AvatarsCacheKey, memes);
				return memes;
			}
		}

		async private Task<List<GeneralPost>> GetWall (List<Account> accounts, List<LoadInfo> infos, string communityId)
		{
			// A leading "-" is added when absent, so "123" and "-123" request the same wall.
			if (!communityId.StartsWith ("-"))
				communityId = "-"+communityId;
			LoadHelper<GeneralPost> hepler = await Wall.GetWall (accounts, infos, AllCountConst, communityId);
			return hepler == null ? null : hepler.data;
		}

		async private Task<string[]> GetCommunitiesIdsFromCommunity (string communityId)
		{
			List<Account> accounts = new AccountService ().GetAccounts ();
			List<LoadInfo> infos = LoadInfoHelper.CreateLoadInfos (accounts);
			if (!communityId.StartsWith ("-"))
				communityId = "-"+communityId;
			LoadHelper<GeneralPost> wallHelper = await Wall.GetWall (accounts, infos, AllCountConst, communityId);
			// Returns null if the helper or its data is null. Otherwise it returns one string per
			// post, taken from the post text.
			return wallHelper?.data?.Select (x => x.Text).ToArray ();
		}

		private List<MemeItem> CreateMemes (List<GeneralPost> posts)
		{
			// Posts without a first attachment URL are dropped. Each meme uses that URL, the post
			// id, and the post text as its sticker name.
			return posts.Where (post => post.Attachment?.FirstOrDefault ()?.Url != null)
				.Select (post => new MemeItem (post.Attachment.First ().Url, post._id) {
					StickerName = post.Text
				})
				.ToList ();
		}

		private MemeItem CreatePersonalSetButton ()
		{
            return new MemeItem ("plus.png", PersonalSetKey);
		}

		public List<MemeItem> AddPersonalAlbum (Account account, List<MemeItem> images)
		{
			_dbRepository.SaveAccount(account);
			List<MemeItem> newImages = new List<MemeItem> ();
			MemeItem accountItem = new MemeItem (account.AvatarUrl, account.SourceNetworkId){ Account = account };
			newImages.AddRange (images);
			// Inserts the account just before the last element, which GetAllMemes makes the plus
			// button. images must be non-empty: with Count 0 the index is -1 and Insert throws
			// ArgumentOutOfRangeException.
			newImages.Insert (newImages.Count - 1, accountItem);
			_dbRepository.SaveStickerSet(AvatarsCacheKey, newImages);
			memeItemsCache.Remove(AvatarsCacheKey);
			memeItemsCache.Add(AvatarsCacheKey, newImages);

			return newImages;
		}

		public async Task<List<MemeItem>> GetAccountAlbum (Account account)
		{
			// Asks for "20" photos, and Take(20) also caps the list. Null photo data yields null,
			// which GetAllMemes treats as a cue to use stored items.
			var photosHelper = await RALLENIX.Core.Reciever.SocialNetworkData.GetPhoto.GetPhotosToProfileScrollView (account, account.SourceNetworkId, "20", LoadInfoHelper.CreateLoadInfo(account));
			if (photosHelper?.data == null)
				return null;
			return CreateMemesFromImageInfo (photosHelper.data.Take (20).ToList());
		}

		public async Task<MemeItem> CreateMeme(byte[] imageSource)
		{
			MemeItem newMemeItem = null;
			var accounts = new AccountService().GetAccounts();

			var messageContainer = new NewWallMessageInfo()
			{
				FbText = "meme",
				TwText = "meme",
				RallenixText = "meme",
				VkText = "meme",
				AccountIdsList = accounts.Select(acc => acc._id).ToList()
			};

			var list = new List<byte[]> () {imageSource};
			var endNames = new List<string> () {"meme.png"};
			// The same image is posted to every account with the text "meme" for each network.
			// Only the first returned post is used, and null is returned if that post has no
			// attachment.
			var posts = await PostWallMessage.SendWallMessage(accounts, messageContainer, null, list, endNames, null, null, null);
			if(posts != null && posts.Count > 0 && posts.First().Attachment != null && posts.First().Attachment.Count > 0)
				newMemeItem = new MemeItem(posts.First().Attachment.First().Url, posts.First()._id);
           
            return newMemeItem;
		}

		private List<MemeItem> CreateMemes (List<string> ids, List<string> avatars)
		{
			List<MemeItem> memes = new List<MemeItem> ();

			for (int i = 0; i < ids.Count; i++) {
				try {
					memes.Add (new MemeItem (avatars[i], ids [i]));
				} catch (Exception) {
					// Any failure discards the whole batch and returns null rather than a partial
					// list.
					return null;
				}
			}
			return memes;
		}

		private List<MemeItem> CreateMemesFromImageInfo (List<GeneralImageInfo> listImages)
		{
			List<MemeItem> memes = new List<MemeItem> ();

			for (int i = 0; i < listImages.Count; i++) {
				try {
					// As in the id/avatar overload, one failing entry makes the whole result null,
					// and GetAccountAlbum passes that null on.
					memes.Add (new MemeItem (listImages [i].PreviewUrl, listImages [i].ImageId));
				} catch (Exception) {
					return null;
				}
			}
			return memes;
		}

		private async Task<System.Collections.Generic.List<string>> GetGroupsAvatars (Account account, List<string> ids)
		{
			return await RALLENIX.Core.Reciever.SocialNetworkData.GetGroup.GetAvatarsByIds (account, ids);
		}
	}
}
