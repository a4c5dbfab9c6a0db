using Newtonsoft.Json;
using RALLENIX.Core.Client;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
	/// <summary>
	/// Static and field-free: every method creates its own event, lock object and result
	/// containers, so the only state shared between calls is the LoadInfo instances the caller
	/// passes in and lets these methods mutate.
	/// </summary>
	public static class Search
	{
		/// <summary>
		/// Fills one category or all of them, depending on searchType, and returns a Search view
		/// model whose other categories keep the empty LoadHelper objects created below. allInfos
		/// must contain the key for each category that gets searched; the indexer throws
		/// KeyNotFoundException for a missing key and a NullReferenceException when the dictionary
		/// is left at its null default.
		/// </summary>
		public async static Task<RALLENIX.DTO.ViewModels.Search> GetSearchResult(List<Account> accounts, string searchType, Dictionary<string, List<LoadInfo>> allInfos = null, string searchAttributes = "")
		{
			var searchResult = new RALLENIX.DTO.ViewModels.Search()
			{
				Groups = new LoadHelper<GeneralCommunity>(),
				Users = new LoadHelper<GeneralPage>(),
				Events = new LoadHelper<GeneralCommunity>(),
				Posts = new LoadHelper<GeneralPost>(),
				Images = new LoadHelper<GeneralImage>(),
			};

			// The match is exact and case-sensitive. Any other value, for example "users", falls
			// through the switch and returns the five LoadHelpers exactly as they were initialised
			// above.
			switch (searchType)
			{
				case "User":
					{
						// The "User" entry of allInfos supplies one LoadInfo per account; accounts
						// without a matching LoadInfo are skipped inside GetUsers.
						searchResult.Users = await GetUsers(accounts, searchAttributes, allInfos["User"], 10);
					}
					break;
				case "Event":
					{
						// No count is passed here, so GetEvents falls back to its default of 10,
						// the same value the other cases pass explicitly.
						searchResult.Events = await GetEvents(accounts, searchAttributes, allInfos["Event"]);
					}
					break;
				case "Group":
					{
						searchResult.Groups = await GetGroups(accounts, searchAttributes, allInfos["Group"], 10);
					}
					break;
				case "Tweet":
					{
						// Post searches are keyed by "Tweet" in allInfos, even though GetPosts
						// also serves RALLENIX and VKontakte accounts.
						searchResult.Posts = await GetPosts(accounts, searchAttributes, allInfos["Tweet"], 10);
					}
					break;
				case "Image":
					{
						searchResult.Images = await GetImages(accounts, searchAttributes, allInfos["Image"], 10);
					}
					break;
				// The five category searches are awaited one after another rather than
				// concurrently. Each fetcher can block for up to 20 seconds per account, so the
				// worst-case latency is the sum of all of those waits.
				case "All":
					{
						searchResult.Users = await GetUsers(accounts, searchAttributes, allInfos["User"], 10);
						searchResult.Groups = await GetGroups(accounts, searchAttributes, allInfos["Group"], 10);
						searchResult.Events = await GetEvents(accounts, searchAttributes, allInfos["Event"], 10);
						// Count is omitted here, so GetPosts uses its default of 10.
						searchResult.Posts = await GetPosts(accounts, searchAttributes, allInfos["Tweet"]);
						searchResult.Images = await GetImages(accounts, searchAttributes, allInfos["Image"], 10);
					}
					break;
			}

			return searchResult;
		}

		/// <summary>
		/// Runs a location-based post search for the Twitter and RALLENIX accounts only; accounts
		/// of any other NetworkType contribute nothing. Both GeoInfos and searchAttributes must
		/// contain a "Tweet" key, otherwise the indexers throw.
		/// </summary>
		public async static Task<RALLENIX.DTO.ViewModels.Search> GetGeoSearchResult(List<Account> accounts, Dictionary<string, List<LoadInfo>> GeoInfos = null, Dictionary<string, string> searchAttributes = null)
		{
			var searchResult = new RALLENIX.DTO.ViewModels.Search()
			{
				Posts = new LoadHelper<GeneralPost>(),
			};

			// Posts is created without lists, so data and infos are set here before the AddRange
			// calls below need them.
			searchResult.Posts.data = new List<GeneralPost>();
			searchResult.Posts.infos = new List<LoadInfo>();
			var tempSearchResult = new LoadHelper<GeneralPost>();

			foreach (var acc in accounts)
			{
				switch (acc.NetworkType)
				{
					case "Twitter":
						// Every account gets the same first LoadInfo from GeoInfos["Tweet"], so
						// each fetcher updates that one object's Cursor in turn, and infos can end
						// up holding that same reference more than once. If the list is empty,
						// FirstOrDefault yields null and the fetcher fails when it reads Cursor.
						tempSearchResult = await GetTweets(acc, searchAttributes["Tweet"], GeoInfos["Tweet"].FirstOrDefault(), 10);
						searchResult.Posts.data.AddRange(tempSearchResult.data);
						searchResult.Posts.infos.AddRange(tempSearchResult.infos);
						searchResult.Posts.totalCount += tempSearchResult.totalCount;
						break;
					case "RALLENIX":
						// The RALLENIX path reads latitude and longitude from keys 2 and 3 of the
						// same attribute JSON, and it always uses the fetcher's default count of
						// 10.
						tempSearchResult = await GetRallenixPostByLocation(acc, searchAttributes["Tweet"], GeoInfos["Tweet"].FirstOrDefault());
						searchResult.Posts.data.AddRange(tempSearchResult.data);
						searchResult.Posts.infos.AddRange(tempSearchResult.infos);
						searchResult.Posts.totalCount += tempSearchResult.totalCount;
						break;
				}
			}

			return searchResult;
		}

		/// <summary>
		/// Gets coordinates from Openstreetmap API
		/// </summary>
		/// <param name="query">Json of query</param>
		/// <returns></returns>
		public async static Task<List<GeocodingResult>> GetOSMCoordinates(string query)
		{
			// This sets up the bridging pattern that every fetcher below repeats: a TaskFactory
			// task calls a callback-style API, the callbacks record the result and call Set on the
			// ManualResetEvent, and the task blocks on WaitOne until that happens or until 20
			// seconds pass. The blocking wait ties up a pool thread for the whole time.
			var rallenixAPI = new TaskFactory();
			var resultLock = new Object();
			var mre = new ManualResetEvent(false);
			var osmResult = new List<GeocodingResult>();

			var osmResultList = await rallenixAPI.StartNew(() =>
			{
				// The success callback only replaces osmResult when the list is non-empty. An
				// empty list, an exception inside the callback, or the error callback each just
				// release the wait, and the method then returns the empty list created above.
				new OsmRepository(new Request.OSMRequest()).GetCoordinates(query, new RequestCallback<List<GeocodingResult>>((result) =>
				{
					try
					{
						lock (resultLock)
						{
							if (result.Count != 0)
							{
								osmResult = result;
								// Each result is stamped with the query it answered, so callers
								// that merge several lookups can tell which query produced which
								// coordinates.
								osmResult.ForEach(r => { r.Query = query; });

								mre.Set();
							}
							else
							{
								mre.Set();
							}
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}),
				(errorCAllback) =>
				{
					mre.Set();
				});
				// The boolean that WaitOne returns is ignored. After a 20-second timeout the task
				// returns osmResult as it stands, which is the initial empty list unless a
				// callback has already replaced it.
				mre.WaitOne(20000);

				return osmResult;
			});

			return osmResultList;
		}

		#region without load
		/// <summary>
		/// Users from Twitter, VKontakte and Facebook
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralPage>> GetUsers(string searchAttributes, List<Account> accounts, string communityId = "")
		{
			var result = new List<GeneralPage>();

			// The accounts are processed in order, and each network call is awaited before the
			// next one starts. A RALLENIX account, or a NetworkType that matches no case, adds
			// nothing. The same searchAttributes JSON goes to every network helper.
			foreach (var account in accounts)
			{
				switch (account.NetworkType)
				{
					case "Twitter":
						result.AddRange(await GetTwitterUsers(account, searchAttributes));
						break;
					case "VKontakte":
						result.AddRange(await GetVkontakteUsers(account, searchAttributes));
						break;
					case "Facebook":
						result.AddRange(await GetFacebookUsers(account, searchAttributes));
						break;
					case "RALLENIX":
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// This is the list-only group search for VKontakte and Facebook accounts. It carries no
		/// paging state; the LoadInfo-based overload further down handles incremental loading.
		/// </summary>
		public async static Task<List<GeneralCommunity>> GetGroups(List<Account> accounts, string searchAttributes)
		{
			var result = new List<GeneralCommunity>();

			foreach (var account in accounts)
			{
				switch (account.NetworkType)
				{
					case "VKontakte":
						result.AddRange(await GetVkontakteGroups(account, searchAttributes));
						break;
					case "Facebook":
						result.AddRange(await GetFacebookGroups(account, searchAttributes));
						break;
					case "RALLENIX":
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// This is the list-only event search for VKontakte and Facebook accounts. Results are
		/// concatenated in account order, and each helper returns an empty list on failure or
		/// timeout.
		/// </summary>
		public async static Task<List<GeneralCommunity>> GetEvents(List<Account> accounts, string searchAttributes)
		{
			var result = new List<GeneralCommunity>();

			foreach (var account in accounts)
			{
				switch (account.NetworkType)
				{
					case "VKontakte":
						result.AddRange(await GetVkontakteEvents(account, searchAttributes));
						break;
					case "Facebook":
						result.AddRange(await GetFacebookEvents(account, searchAttributes));
						break;
					case "RALLENIX":
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Merges one page of posts from each account that has a LoadInfo whose AccountId equals
		/// the account's _id. Accounts without one are skipped entirely. totalCount is the sum of
		/// the per-account totals, and infos collects each account's updated LoadInfo for the next
		/// page request.
		/// </summary>
		public async static Task<LoadHelper<GeneralPost>> GetPosts(List<Account> accounts, string query, List<LoadInfo> loadHelper, int count = 10)
		{
			LoadHelper<GeneralPost> temp = new LoadHelper<GeneralPost>();
			temp.data = new List<GeneralPost>();
			temp.infos = new List<LoadInfo>();
			for (int i = 0; i < accounts.Count; i++)
			{
				LoadHelper<GeneralPost> tempAllSearch = new LoadHelper<GeneralPost>();
				// This is a linear search per account. If two LoadInfos share an AccountId, only
				// the first one is used.
				LoadInfo tempInfo = loadHelper.FirstOrDefault(inforespond => inforespond.AccountId == accounts[i]._id);
				if (tempInfo != null)
				{
					switch (accounts[i].NetworkType)
					{
						case "Twitter":
							tempAllSearch = await GetTweets(accounts[i], query, tempInfo, count);
							temp.data.AddRange(tempAllSearch.data);
							temp.infos.AddRange(tempAllSearch.infos);
							temp.totalCount += tempAllSearch.totalCount;
							break;
						case "RALLENIX":
							{
								// RALLENIX routing needs query to be a JSON object with integer
								// keys and at least one entry. An empty object yields a default
								// pair with a null Value, and StartsWith then throws. The first
								// entry as enumerated decides the route: for {"0":"#sunset"} it is
								// a tag search, and for {"0":"sunset"} it is a text search.
								var queryParams = JsonConvert.DeserializeObject<Dictionary<int, string>>(query).FirstOrDefault();
								if (queryParams.Value.StartsWith("#"))
								{
									tempAllSearch = await GetRallenixPostByTag(query, accounts[i], tempInfo, count);
								}
								else
								{
									tempAllSearch = await GetRallenixPost(query, accounts[i], tempInfo, count);
								}

								temp.data.AddRange(tempAllSearch.data);
								temp.infos.AddRange(tempAllSearch.infos);
								temp.totalCount += tempAllSearch.totalCount;
								break;
							}
						case "VKontakte":
							{
								tempAllSearch = await GetVkontaktePosts(accounts[i], query, tempInfo, count);
								temp.data.AddRange(tempAllSearch.data);
								temp.infos.AddRange(tempAllSearch.infos);
								temp.totalCount += tempAllSearch.totalCount;
								break;
							}
					}
				}
			}

			return temp;
		}

		/// <summary>
		/// Fetches one page of VKontakte posts, starting at the numeric offset held in
		/// loadInfo.Cursor, and maps them to GeneralPost. The method advances Cursor in place and
		/// adds that same LoadInfo object to the returned infos.
		/// </summary>
		public async static Task<LoadHelper<GeneralPost>> GetVkontaktePosts(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var rallenixAPI = new TaskFactory();
			var vkPostsList = new LoadHelper<GeneralPost>();
			vkPostsList.data = new List<GeneralPost>();
			vkPostsList.infos = new List<LoadInfo>();
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();
			var finished = false;
			var vkPosts = await rallenixAPI.StartNew(() =>
			{
				var vkApi = new VKRepository(account.SourceNetworkId, account.Token);
				vkApi.SearchPosts(new RequestCallback<VKGenericRoot<VKNewsFeed<VKWallPost>>>((VkontaktePosts) =>
				{
					lock (resultLock)
					{
						// finished is set under the same lock once the wait ends, so a callback
						// that arrives after the 20-second timeout returns without touching the
						// list or the cursor that have already been handed back.
						if (finished)
						{
							return;
						}
						var tempPosts = new List<GeneralPost>();
						tempPosts = VKontakteMapper.MapToGeneralPost(VkontaktePosts.response);
						foreach (var post in tempPosts)
						{
							post.AccountId = account._id;
						}
						vkPostsList.data.AddRange(tempPosts);
						// The cursor is an integer offset advanced by the number of posts actually
						// mapped. For example, a Cursor of "20" with 10 mapped posts becomes "30".
						// A non-numeric Cursor makes int.Parse throw inside the callback.
						loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + tempPosts.Count).ToString();
						vkPostsList.totalCount = VkontaktePosts.response.count;
						vkPostsList.infos.Add(loadInfo);
						mre.Set();
					}
				}),
				(err) =>
				{
					mre.Set();
				}
				, searchAttributes, count.ToString(), loadInfo.Cursor);
				mre.WaitOne(20000);
				// Raising the flag after the wait, and under the lock, means a callback is either
				// fully applied before the result is returned or not applied at all.
				lock (resultLock)
				{
					finished = true;
				}
				return vkPostsList;
			});

			return vkPosts;
		}

		/// <summary>
		/// Fetches one page of tweets for a single account. A Cursor of "0" is sent as null, which
		/// requests the first page; any other Cursor value is passed through. searchAttributes must
		/// be a JSON object with integer keys.
		/// </summary>
		public async static Task<LoadHelper<GeneralPost>> GetTweets(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var searchedTweets = new LoadHelper<GeneralPost>();
			searchedTweets.data = new List<GeneralPost>();
			searchedTweets.infos = new List<LoadInfo>();

			var twitterAPI = new TaskFactory();
			var tweetsLock = new Object();
			var mre = new ManualResetEvent(false);

			// set radius only when search by location
			var attributes = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttributes);
			// When keys 2, 3 and 4 are all present, key 4 is rewritten to "lat,long,1mi". For
			// example, {"2":"55.75","3":"37.61","4":"x"} becomes key 4 = "55.75,37.61,1mi", and
			// the JSON is re-serialised before it is sent. If any of the three keys is missing,
			// the attributes pass through unchanged.
			if (attributes.ContainsKey(4) && attributes.ContainsKey(2) && attributes.ContainsKey(3))
			{
				attributes[4] = $"{attributes[2]},{attributes[3]},1mi";
				searchAttributes = JsonConvert.SerializeObject(attributes);
			}

			var searchTweets = await twitterAPI.StartNew(() =>
			{
				var twApi = new TwitterRepository(account.Token, account.TokenSecret);
				twApi.SearchTweets(new RequestCallback<SearchResult>((twPosts) =>
				{
					try
					{
						lock (tweetsLock)
						{
							// A null result leaves the event unset, so the task waits the full 20
							// seconds and then returns an empty page with no infos entry.
							if (twPosts != null)
							{
								// Every status is mapped and tagged with this account's _id before
								// the cursor is derived from the final item.
								foreach (var tweet in twPosts.statuses)
								{
									var tempPost = TwitterMapper.MapToGeneralPost(tweet);

									tempPost.AccountId = account._id;

									searchedTweets.data.Add(tempPost);
								}
								// fulfill loadinfo with data to get data from next cursor in future load
								loadInfo.Cursor = searchedTweets.data.Last()._id;
								loadInfo.AccountId = account._id;

								//drop incorrect post(last)
								if (searchedTweets.data.Count > Convert.ToInt32(count) - 1)
								{
									// With count 10 and 10 statuses, Cursor becomes the id of the
									// tenth tweet, and the tenth is then removed, so 9 are
									// returned. The removed tweet's id is what goes out as the
									// cursor on the next call. If there are no statuses, Last()
									// throws, the catch releases the wait, and no LoadInfo is
									// added.
									searchedTweets.data.Remove(searchedTweets.data.Last());
								}

								// This is the raw number of statuses received, counted before the
								// trailing item was dropped.
								searchedTweets.totalCount = twPosts.statuses.Count;
								searchedTweets.infos.Add(loadInfo);
								mre.Set();
							}
						}
					}
					catch
					{
						mre.Set();
					}
				}

				), ((errorCallback) =>
				{
					mre.Set();
				}
				), searchAttributes, count.ToString(), loadInfo.Cursor == "0" ? null : loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedTweets;
			});

			return searchTweets;
		}

		/// <summary>
		/// Only users from VKontakte 
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralPage>> GetVkontakteUsers(Account account, string searchAttributes, LoadInfo loadInfo = null, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			List<GeneralPage> searchedPages = new List<GeneralPage>();

			// Returns VKontakte users sorted by profile name, each tagged with the account's _id.
			// The request passes the fixed arguments "20" and "0". On error, timeout or an empty
			// response the method returns an empty list.
			var searchVKUsers = await new TaskFactory().StartNew(() =>
			{
				var api = new VKRepository(account.SourceNetworkId, account.Token);
				api.SearchUsers(new RequestCallback<VKGenericRoot<VKList<VKUser>>>((vkusers) =>
				{
					try
					{
						lock (resultLock)
						{
							//result found
							if (vkusers.response.items.Count != 0)
							{
								List<GeneralPage> tempPageList = new List<GeneralPage>();

								foreach (VKUser user in vkusers.response.items)
								{
									tempPageList.Add(VKontakteMapper.MapToGeneralPage(user));
									tempPageList.Last().AccountId = account._id;
								}

								// This sort uses culture-sensitive string.CompareTo on
								// Profile.Name. A null name throws, the catch below releases the
								// wait, and searchedPages keeps its empty initial value.
								tempPageList.Sort((a, b) =>
								{
									return a.Profile.Name.CompareTo(b.Profile.Name);
								});

								searchedPages = tempPageList;
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), searchAttributes, "20", "0");

				mre.WaitOne(20000);

				return searchedPages;
			});

			return searchVKUsers;
		}

		/// <summary>
		/// Only groups from VKontakte 
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralCommunity>> GetVkontakteGroups(Account account, string searchAttributes)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			List<GeneralCommunity> searchedPages = new List<GeneralCommunity>();

			var searchGroups = await new TaskFactory().StartNew(() =>
			{
				var api = new VKRepository(account.SourceNetworkId, account.Token);
				api.SearchGroups(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((vkgroups) =>
				{
					try
					{
						lock (resultLock)
						{
							// A non-empty response replaces the list wholesale with the mapper's
							// output. An empty one leaves the initial empty list, and either way
							// the wait is released immediately.
							if (vkgroups.response.items.Count != 0)
							{
								searchedPages = VKontakteMapper.MapToGeneralCommunityList(vkgroups.response);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), searchAttributes, "20", "0");

				mre.WaitOne(20000);

				return searchedPages;
			});

			return searchGroups;
		}

		/// <summary>
		/// Only events from VKontakte
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralCommunity>> GetVkontakteEvents(Account account, string searchAttributes)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();
			var searchedPages = new List<GeneralCommunity>();

			var searchEvents = await new TaskFactory().StartNew(() =>
			{
				var api = new VKRepository(account.SourceNetworkId, account.Token);

				api.SearchEvents(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((vkgroups) =>
				{
					try
					{
						lock (resultLock)
						{
							if (vkgroups.response.items.Count != 0)
							{
								// Each event is stamped with the account's _id and then ordered by
								// PageInfo.Name, so merged results from several accounts stay
								// attributable to their source account.
								var vkEvents = VKontakteMapper.MapToGeneralCommunityList(vkgroups.response);
								vkEvents.ForEach(comm => { comm.AccountId = account._id; });
								vkEvents.Sort((a, b) =>
								{
									return a.PageInfo.Name.CompareTo(b.PageInfo.Name);
								});
								searchedPages = vkEvents;
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), searchAttributes, "20", "0");
				mre.WaitOne(20000);

				return searchedPages;
			});

			return searchEvents;
		}

		/// <summary>
		/// Unlike the other helpers, this method is synchronous and blocks the calling thread
		/// itself for up to 20 seconds. It returns null when the error callback fires, when the
		/// callback throws, or when the wait times out.
		/// </summary>
		public static VKList<VKCountry> GetAllVkCountry(Account account)
		{
			VKList<VKCountry> countries = null;
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			var vkApi = new VKRepository(account.SourceNetworkId, account.Token);

			vkApi.GetCountries(new RequestCallback<VKGenericRoot<VKList<VKCountry>>>((vkcountry) =>
			{
				try
				{
					lock (resultLock)
					{
						countries = vkcountry.response;
						mre.Set();
					}
				}
				catch (Exception)
				{
					mre.Set();
				}
			}), ((err) =>
			{
				mre.Set();
			}), null);
			mre.WaitOne(20000);

			return countries;
		}

		/// <summary>
		/// Returns the first city that VKontakte reports for name within countryId, or null
		/// otherwise. No lock is taken here, because city is written only by the callback and read
		/// only after the wait.
		/// </summary>
		public async static Task<VKCity> GetVkCityByName(Account account, int countryId, string name)
		{
			VKCity city = null;

			var mre = new ManualResetEvent(false);

			var cityAsync = await new TaskFactory().StartNew(() =>
			{
				var vkApi = new VKRepository(account.SourceNetworkId, account.Token);

				vkApi.GetCities(new RequestCallback<VKGenericRoot<VKList<VKCity>>>((vkcity) =>
				{
					try
					{
						// An empty items list makes the index throw. The catch then releases the
						// wait and city stays null, so "no match" and "error" look the same to the
						// caller.
						city = vkcity.response.items[0];
						mre.Set();
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), countryId, name);
				mre.WaitOne(20000);

				return city;
			});

			return cityAsync;
		}

		/// <summary>
		/// This method contains no await, so it runs synchronously on the caller's thread,
		/// including the up-to-20-second wait, and hands back an already completed Task. It always
		/// requests "10" tweets and passes null as the cursor.
		/// </summary>
		public async static Task<List<GeneralPost>> GetTwitterTweets(Account account, string searchAttributes)
		{
			var resultTweetsList = new List<GeneralPost>();
			var resultLock = new Object();

			var mre = new ManualResetEvent(false);

			var twApi = new TwitterRepository(account.Token, account.TokenSecret);

			twApi.SearchTweets(new RequestCallback<SearchResult>((twPosts) =>
			{
				try
				{
					lock (resultLock)
					{
						if (twPosts != null)
						{
							twPosts.statuses.ForEach(t => { resultTweetsList.Add(TwitterMapper.MapToGeneralPost(t)); });
						}
						mre.Set();
					}
				}
				catch
				{
					mre.Set();
				}
			}),
			((errorCallback) =>
			{
				mre.Set();
			}), searchAttributes, "10", null);
			mre.WaitOne(20000);

			// Account ids are stamped after the wait rather than inside the callback, so tweets
			// mapped before a timeout still get tagged.
			foreach (var tweet in resultTweetsList)
			{
				tweet.AccountId = account._id;
			}

			return resultTweetsList;
		}

		/// <summary>
		/// Users from Twitter .
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralPage>> GetTwitterUsers(Account account, string searchAttrs)
		{
			var mreName = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			List<GeneralPage> searchedPages = new List<GeneralPage>();

			var taskAPI = new TaskFactory();

			string query = "";
			// Only key 0 of the attribute JSON is used as the Twitter user query, and every other
			// key is ignored. For example, {"0":"alice","1":"x"} sends "alice". Without key 0 the
			// query stays "".
			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					// expected order of search attributes(empty can be omitted): query,
					case 0:
						query = attr.Value;
						break;
				}
			}

			var searchTwitterUsers = await taskAPI.StartNew(() =>
			{

				var twApi = new TwitterRepository(account.Token, account.TokenSecret);
				twApi.SearchUsers(new RequestCallback<List<TwUsers>>((twUsers) =>
				{
					try
					{
						lock (resultLock)
						{
							// An empty response keeps the initial empty list, but the wait is
							// still released right away instead of running until the timeout.
							if (twUsers.Count != 0)
							{
								var temppageList = new List<GeneralPage>();

								foreach (TwUsers user in twUsers)
								{
									temppageList.Add(TwitterMapper.MapToGeneralPage(user));
									temppageList.Last().AccountId = account._id;
								}
								searchedPages = temppageList;
							}
							mreName.Set();
						}
					}
					catch (Exception)
					{
						mreName.Set();
					}
				}), ((err) =>
				{
					mreName.Set();
				}), query, "10", null);
				mreName.WaitOne(20000);

				return searchedPages;
			});

			//return list of profiles
			return searchTwitterUsers;
		}

		/// <summary>
		/// Only users from Facebook 
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralPage>> GetFacebookUsers(Account account, string searchAttrs)
		{
			var mreName = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			List<GeneralPage> searchedPages = new List<GeneralPage>();

			var taskAPI = new TaskFactory();

			string query = "";

			// Only key 0 is taken as the Facebook user query. The request asks for "10" results at
			// offset "0", so this method always returns the first page.
			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					case 0:
						query = attr.Value;
						break;
				}
			}

			var searchFbUsers = await taskAPI.StartNew(() =>
			{
				var api = new FacebookRepository(account.Token);

				api.SearchUsers(new RequestCallback<FbEdge<FbUser>>((fbUsers) =>
				{
					try
					{
						lock (resultLock)
						{
							// A null edge skips mapping but still releases the wait. Each mapped
							// page is tagged with the account's _id.
							if (fbUsers != null)
							{
								var tempPageList = new List<GeneralPage>();

								foreach (var user in fbUsers.data)
								{
									tempPageList.Add(FacebookMapper.MapToGeneralPage(user));
									tempPageList.Last().AccountId = account._id;
								}
								searchedPages = tempPageList;
							}
							mreName.Set();
						}
					}
					catch (Exception)
					{
						mreName.Set();
					}
				}), ((errorCallback) =>
				{
					mreName.Set();
				}), query, "10", "0");
				mreName.WaitOne(20000);

				return searchedPages;
			});

			//return list of profiles
			return searchFbUsers;
		}

		/// <summary>
		/// Only groups from Facebook 
		/// </summary>
		/// <returns></returns>
		public async static Task<List<GeneralCommunity>> GetFacebookGroups(Account account, string searchAttrs)
		{
			var mreName = new ManualResetEvent(false);
			var resultLock = new Object();
			//list of profiles
			List<GeneralCommunity> searchedPages = new List<GeneralCommunity>();

			var taskAPI = new TaskFactory();

			string query = "";

			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					case 0:
						query = attr.Value;
						break;
				}
			}

			var searchFbGroups = await taskAPI.StartNew(() =>
			{
				var api = new FacebookRepository(account.Token);

				// The Facebook group request passes null for the count and "0" as the offset, so
				// it always returns the first page at whatever size the repository uses by
				// default.
				api.SearchGroups(new RequestCallback<FbEdge<FbGroup>>((fbGroups) =>
				{
					try
					{
						lock (resultLock)
						{
							if (fbGroups != null)
							{
								searchedPages = FacebookMapper.MapToGeneralCommunityList(fbGroups);
							}
							mreName.Set();
						}
					}
					catch (Exception)
					{
						mreName.Set();
					}
				}), (errorCallback) =>
				{
					mreName.Set();
				}, query, null, "0");
				mreName.WaitOne(20000);

				return searchedPages;
			});

			//return list of profiles
			return searchFbGroups;
		}

		/// <summary>
		/// Mirrors GetFacebookGroups for events, and additionally tags every mapped community with
		/// the account's _id. It returns an empty list on null, error or timeout.
		/// </summary>
		public async static Task<List<GeneralCommunity>> GetFacebookEvents(Account account, string searchAttrs)
		{
			var mreName = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			List<GeneralCommunity> searchedPages = new List<GeneralCommunity>();

			var taskAPI = new TaskFactory();

			string query = "";

			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					case 0:
						query = attr.Value;
						break;
				}
			}

			var searchFbEvents = await taskAPI.StartNew(() =>
			{
				var api = new FacebookRepository(account.Token);

				api.SearchEvents(new RequestCallback<FbEdge<FbEvent>>((fbEvents) =>
				{
					try
					{
						lock (resultLock)
						{
							if (fbEvents != null)
							{
								var facebookEvents = FacebookMapper.MapToGeneralCommunityList(fbEvents);
								foreach (var fEvent in facebookEvents)
								{
									fEvent.AccountId = account._id;
								}
								searchedPages = facebookEvents;
							}
							mreName.Set();
						}
					}
					catch (Exception)
					{
						mreName.Set();
					}
				}), ((errorCallback) =>
				{
					mreName.Set();
				}), query, null, "0");
				mreName.WaitOne(20000);

				return searchedPages;
			});

			return searchFbEvents;
		}

		/// <summary>
		/// Searches the user's RALLENIX bookmarks by substring, passing offset and count through
		/// unchanged as strings. Every returned post is marked IsLiked = true before it comes back
		/// to the caller.
		/// </summary>
		public async static Task<List<GeneralPost>> GetBookmarksBySubstring(string token, string substring, string offset, string count)
		{
			var mreName = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			List<GeneralPost> posts = new List<GeneralPost>();

			var taskAPI = new TaskFactory();

			var searchRallenixPostByLocation = await taskAPI.StartNew(() =>
			{
				var api = new ClientApi(token);

				api.SearchBookmarksBySubstring(new RequestCallback<List<GeneralPost>>((t) =>
				{
					posts = t;
					foreach (var post in posts)
					{
						post.IsLiked = true;
					}
					mreName.Set();
				}),
				((err) =>
				{
					mreName.Set();
				}), substring, offset, count);
				mreName.WaitOne(20000);

				return posts;
			});

			return searchRallenixPostByLocation;
		}

		/// <summary>
		/// Fetches a page of RALLENIX users matched from a phone contact list, starting at the
		/// integer offset in loadInfo.Cursor.
		/// </summary>
		public async static Task<ListRALLENIX<CPage>> GetPossibleFriendByPhone(string token, ContactListInfo contactListInfo, LoadInfo loadInfo, string count = "12")
		{
			var mreName = new ManualResetEvent(false);

			ListRALLENIX<CPage> userList = new ListRALLENIX<CPage>();

			var taskAPI = new TaskFactory();

			var searchRallenixPostByLocation = await taskAPI.StartNew(() =>
			{
				var api = new ClientApi(token);

				api.GetPossibleFriendsByPhone(new RequestCallback<ListRALLENIX<CPage>>((users) =>
				{
					userList = users;

					if (userList != null)
					{
						// Cursor advances by the number of users actually returned: "12" plus 12
						// users gives "24". A null response leaves Cursor unchanged, and because
						// userList was already overwritten with that null, the method returns
						// null.
						loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + userList.data.Count).ToString();
					}
					
					mreName.Set();
				}), ((error) =>
				{
					mreName.Set();
				}),contactListInfo, loadInfo.Cursor, count);
				mreName.WaitOne(20000);

				return userList;
			});

			return searchRallenixPostByLocation;
		}

		/// <summary>
		/// Gets posts from RALLENIX by text
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public async static Task<LoadHelper<GeneralPost>> GetRallenixPost(string query, Account account, LoadInfo loadInfo, int count = 10)
		{
			var mreName = new ManualResetEvent(false);
			// query is the JSON attribute map, and only the first entry's value, as enumerated,
			// becomes the search text sent to the client.
			var attrs = JsonConvert.DeserializeObject<Dictionary<int, string>>(query);

			var q = attrs.FirstOrDefault().Value;

			var resultLock = new Object();

			var searchedPosts = new LoadHelper<GeneralPost>();
			searchedPosts.data = new List<GeneralPost>();
			searchedPosts.infos = new List<LoadInfo>();

			var searchRallenixUserByName = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts
				rallenixApi.SearchPosts(new RequestCallback<ListRALLENIX<GeneralPost>>((foundPost) =>
				{
					lock (resultLock)
					{
						if (foundPost != null)
						{
							var tempResponse = foundPost;
							// Unlike the VKontakte fetchers, this advances Cursor by the requested
							// count rather than by the number returned. With Cursor "0", count 10
							// and only 3 posts found, the next Cursor is "10".
							loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
							// The client's own list becomes the result's data, replacing the empty
							// list created above, and each post is then tagged with the account's
							// _id.
							searchedPosts.data = tempResponse.data;
							searchedPosts.data.ForEach(p => { p.AccountId = account._id; });
							searchedPosts.infos.Add(loadInfo);
							searchedPosts.totalCount = tempResponse.total;
							mreName.Set();
						}
						else
						{
							mreName.Set();
						}
					}
				}),
				((err) =>
				{
					mreName.Set();
				}), q, loadInfo.Cursor, count.ToString());

				mreName.WaitOne(20000);
				return searchedPosts;
			});

			return searchRallenixUserByName;
		}

		/// <summary>
		/// Gets posts from RALLENIX by tag
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public async static Task<LoadHelper<GeneralPost>> GetRallenixPostByTag(string query, Account account, LoadInfo loadInfo, int count = 10)
		{
			var mreName = new ManualResetEvent(false);
			var attrs = JsonConvert.DeserializeObject<Dictionary<int, string>>(query);

			// The first value is passed as the tag exactly as stored. When GetPosts routes here
			// because the value starts with "#", that leading "#" is included in tagName.
			var tagName = attrs.FirstOrDefault().Value;

			var resultLock = new Object();

			var searchedPosts = new LoadHelper<GeneralPost>();
			searchedPosts.data = new List<GeneralPost>();
			searchedPosts.infos = new List<LoadInfo>();

			var searchRallenixUserByName = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts

				rallenixApi.GetPostsByTag(new RequestCallback<ListRALLENIX<GeneralPost>>((foundPost) =>
				{
					lock (resultLock)
					{
						if (foundPost != null)
						{
							var tempResponse = foundPost;
							loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
							searchedPosts.data = tempResponse.data;
							searchedPosts.data.ForEach(p => { p.AccountId = account._id; });
							searchedPosts.infos.Add(loadInfo);
							searchedPosts.totalCount = tempResponse.total;
							mreName.Set();
						}
						else
						{
							mreName.Set();
						}
					}
				}),
				((err) =>
				{
					mreName.Set();
				}), tagName, loadInfo.Cursor, count.ToString());

				mreName.WaitOne(20000);
				return searchedPosts;
			});

			return searchRallenixUserByName;
		}

		/// <summary>
		/// Fetches RALLENIX posts near a point. Keys 2 and 3 of the attribute JSON must exist and
		/// hold the latitude and longitude. They are parsed with double.Parse under the current
		/// culture, so "55.75" can fail where the culture's decimal separator is a comma.
		/// </summary>
		public async static Task<LoadHelper<GeneralPost>> GetRallenixPostByLocation(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var mreName = new ManualResetEvent(false);
			var attrs = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttributes);

			var latitude = attrs[2];
			var longitude = attrs[3];
			var resultLock = new Object();

			var searchedPosts = new LoadHelper<GeneralPost>();
			searchedPosts.data = new List<GeneralPost>();
			searchedPosts.infos = new List<LoadInfo>();

			var searchRallenixPostByLocation = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts
				rallenixApi.SearchPostsByLocation(new RequestCallback<ListRALLENIX<GeneralPost>>((foundPost) =>
				{
					lock (resultLock)
					{
						if (foundPost != null)
						{
							var tempResponse = foundPost;
							// The offset advances by count whatever the page size: Cursor "10"
							// with count 10 becomes "20".
							loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
							searchedPosts.data = tempResponse.data;
							searchedPosts.data.ForEach(p => { p.AccountId = account._id; });
							searchedPosts.infos.Add(loadInfo);
							searchedPosts.totalCount = tempResponse.total;
							mreName.Set();
						}
						else
						{
							mreName.Set();
						}
					}
				}),
				((err) =>
				{
					mreName.Set();
				}), double.Parse(latitude), double.Parse(longitude), loadInfo.Cursor, count.ToString());
				mreName.WaitOne(20000);

				return searchedPosts;
			});

			return searchRallenixPostByLocation;
		}

		/// <summary>
		/// Key 0 must exist; the indexer throws otherwise. Its value is the tag sent to
		/// GetImagesByTag.
		/// </summary>
		public async static Task<LoadHelper<GeneralImage>> GetRallenixImageByTag(Account account, string query, LoadInfo loadInfo, int count = 10)
		{
			var mreName = new ManualResetEvent(false);
			var attrs = JsonConvert.DeserializeObject<Dictionary<int, string>>(query);
			var tagName = attrs[0];

			var resultLock = new Object();

			var rallenixImageList = new LoadHelper<GeneralImage>();
			rallenixImageList.data = new List<GeneralImage>();
			rallenixImageList.infos = new List<LoadInfo>();

			var searchRallenixImageByTag = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts
				rallenixApi.GetImagesByTag(new RequestCallback<ListRALLENIX<GeneralImage>>((foundImage) =>
				{
					lock (resultLock)
					{
						if (foundImage != null)
						{
							var tempResult = new ListRALLENIX<GeneralImage>();
							tempResult.data = new List<GeneralImage>();
							tempResult = foundImage;

							// Every returned image is stamped with NetworkType "RALLENIX" so it
							// can be told apart once merged with VKontakte images in GetImages.
							tempResult.data.ForEach(x => { x.NetworkType = "RALLENIX"; });

							loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
							rallenixImageList.data = tempResult.data;
							rallenixImageList.infos.Add(loadInfo);
							rallenixImageList.totalCount = tempResult.total;
							mreName.Set();
						}
						else
						{
							mreName.Set();
						}
					}
				}),
				((err) =>
				{
					mreName.Set();
				}), tagName, loadInfo.Cursor, count.ToString());

				mreName.WaitOne(20000);
				return rallenixImageList;
			});

			return searchRallenixImageByTag;
		}

		#endregion without load

		#region With Load

		/// <summary>
		/// This is the paged user search for VKontakte, Twitter and RALLENIX accounts. Facebook
		/// accounts, and any other type, contribute nothing here. Each account's LoadInfo is
		/// matched by AccountId, advanced by its fetcher, and returned in infos for the next page.
		/// </summary>
		public async static Task<LoadHelper<GeneralPage>> GetUsers(List<Account> accounts, string query, List<LoadInfo> loadHelper, int count = 10)
		{
			LoadHelper<GeneralPage> temp = new LoadHelper<GeneralPage>();
			temp.data = new List<GeneralPage>();
			temp.infos = new List<LoadInfo>();

			for (int i = 0; i < accounts.Count; i++)
			{
				LoadHelper<GeneralPage> tempAllSearch = new LoadHelper<GeneralPage>();
				LoadInfo tempInfo = loadHelper.FirstOrDefault(inforespond => inforespond.AccountId == accounts[i]._id);
				{
					if (tempInfo != null)
					{
						switch (accounts[i].NetworkType)
						{
							case "VKontakte":
								{
									tempAllSearch = await GetVkontakteUsersWithLoad(query, accounts[i], tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
							case "Twitter":
								{
									tempAllSearch = await GetTwitterUsersWithLoad(query, accounts[i], tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
							case "RALLENIX":
								{
									tempAllSearch = await GetRallenixUsersWithLoad(query, accounts[i], tempInfo, count);

									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
						}
					}
				}
			}
			return temp;
		}

		/// <summary>
		/// Fetches one page of VKontakte users at the offset in loadInfo.Cursor. There is no lock,
		/// finished flag or try block here, so a malformed response or a non-numeric Cursor throws
		/// inside the callback.
		/// </summary>
		public async static Task<LoadHelper<GeneralPage>> GetVkontakteUsersWithLoad(string query, Account account, LoadInfo loadInfo, int count = 10)
		{
			var rallenixAPI = new TaskFactory();
			var vkFriendsList = new LoadHelper<GeneralPage>();
			vkFriendsList.data = new List<GeneralPage>();
			vkFriendsList.infos = new List<LoadInfo>();

			var mre = new ManualResetEvent(false);
			var vkFriends = await rallenixAPI.StartNew(() =>
			{
				var vkApi = new VKRepository(account.SourceNetworkId, account.Token);

				vkApi.SearchUsers(new RequestCallback<VKGenericRoot<VKList<VKUser>>>((VkontakteFriends) =>
				{
					var tempFriends = new List<GeneralPage>();
					foreach (VKUser user in VkontakteFriends.response.items)
					{
						tempFriends.Add(VKontakteMapper.MapToGeneralPage(user));
						tempFriends.Last().AccountId = account._id;
					}
					vkFriendsList.data.AddRange(tempFriends);
					// vkFriendsList.data was empty before this page, so its Count equals the
					// number of users in this page. Cursor "0" with 10 users becomes "10".
					loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + (vkFriendsList.data.Count)).ToString();
					vkFriendsList.totalCount = VkontakteFriends.response.count;
					vkFriendsList.infos.Add(loadInfo);

					mre.Set();
				}),
				((err) =>
				{
					mre.Set();
				}), query, count.ToString(), loadInfo.Cursor
                );
				mre.WaitOne(20000);
				return vkFriendsList;
			});
			return vkFriends;
		}

		/// <summary>
		/// Fetches one page of RALLENIX users at the offset in loadInfo.Cursor and normalises them
		/// into GeneralPage. Despite the default value, loadInfo must not be null, because Cursor
		/// is read when the request is built.
		/// </summary>
		private static async Task<LoadHelper<GeneralPage>> GetRallenixUsersWithLoad(string query, Account account, LoadInfo loadInfo = null, int count = 10)
		{
			var mre = new ManualResetEvent(false);

			//list of profiles
			var rallenixUsersList = new LoadHelper<GeneralPage>();
			rallenixUsersList.data = new List<GeneralPage>();
			rallenixUsersList.infos = new List<LoadInfo>();

			var searchUsersByName = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts
				rallenixApi.NewSearchUser(new RequestCallback<ListRALLENIX<GeneralPage>>((foundUsers) =>
				{
					if (foundUsers != null)
					{
						foreach (var item in foundUsers.data)
						{
							item.AccountId = account._id.ToString();
							item.NetworkType = "RALLENIX";
							// The display name is rebuilt as first name, a space, then last name.
							// For example, "Ann" and "Lee" give "Ann Lee"; a missing part leaves a
							// stray space at one end.
							item.Profile.Name = item.FirstName + " " + item.LastName;
						}
						rallenixUsersList.data.AddRange(foundUsers.data);
						// The offset advances by the requested count, not by the number of users
						// received.
						loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
						rallenixUsersList.infos.Add(loadInfo);
						rallenixUsersList.totalCount = foundUsers.total;
						mre.Set();
					}
					else
					{
						mre.Set();
					}
				}),
				((err) =>
				{
					mre.Set();
				}), query, count.ToString(), loadInfo.Cursor
                );
				mre.WaitOne(20000);

				return rallenixUsersList;
			});

			return searchUsersByName;
		}

		public static async Task<LoadHelper<GeneralPage>> GetFacebookUsersWithLoad(string query, Account account, LoadInfo loadInfo = null, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var fbFriendsList = new LoadHelper<GeneralPage>();
			fbFriendsList.data = new List<GeneralPage>();
			fbFriendsList.infos = new List<LoadInfo>();
			var searchFbFriends = await new TaskFactory().StartNew(() =>
			{
				var fbApi = new FacebookRepository(account.SourceNetworkId);
				fbApi.SearchUsers(new RequestCallback<FbEdge<FbUser>>((fbFriends) =>
				{
					mre.Set();
				}), ((err) =>
				{
					return;
				}), query, count.ToString(),loadInfo.Cursor);
				mre.WaitOne(20000);

				return fbFriendsList;
			});

			return searchFbFriends;
		}

		/// <summary>
		/// Twitter user search here uses 1-based page numbers. A fresh Cursor of "0" is turned into
		/// "1" before the request, and it is the Cursor value that gets sent.
		/// </summary>
		public async static Task<LoadHelper<GeneralPage>> GetTwitterUsersWithLoad(string query, Account account, LoadInfo loadInfo = null, int count = 10)
		{
			if (loadInfo.Cursor == "0")
			{
				loadInfo.Cursor = "1";
			}
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			LoadHelper<GeneralPage> searchedPages = new LoadHelper<GeneralPage>();
			searchedPages.data = new List<GeneralPage>();
			searchedPages.infos = new List<LoadInfo>();

			var taskAPI = new TaskFactory();
			var queryT = "";
			// Only key 0 of the attribute JSON is used as the query text, and other keys are
			// ignored.
			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(query);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					// expected order of search attributes(empty can be omitted): query,
					case 0:
						queryT = attr.Value;
						break;
				}
			}

			var searchTwitterUsers = await taskAPI.StartNew(() =>
			{
				var api = new TwitterRepository(account.Token, account.TokenSecret);
				api.SearchUsers(new RequestCallback<List<TwUsers>>((twUsers) =>
				{
					try
					{
						lock (resultLock)
						{
							if (twUsers.Count != 0)
							{
								var temppageList = new List<GeneralPage>();

								foreach (TwUsers user in twUsers)
								{
									temppageList.Add(TwitterMapper.MapToGeneralPage(user));
									temppageList.Last().AccountId = account._id;
								}
								searchedPages.data.AddRange(temppageList);
								// After a non-empty page the page number goes up by one: "1"
								// becomes "2". An empty response leaves Cursor unchanged and adds
								// no LoadInfo to infos.
								loadInfo.Cursor = (Convert.ToInt32(loadInfo.Cursor) + 1).ToString();
								loadInfo.AccountId = account._id;

								// This total is the size of the current page only, because the
								// response carries no overall count.
								searchedPages.totalCount = twUsers.Count;
								searchedPages.infos.Add(loadInfo);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), queryT, count.ToString(),loadInfo.Cursor
                );
				mre.WaitOne(20000);

				return searchedPages;
			});

			//return list of profiles
			return searchTwitterUsers;
		}

		/// <summary>
		/// This is the paged group search for RALLENIX, VKontakte and Facebook accounts. As in
		/// GetUsers, an account without a LoadInfo carrying its _id is skipped, and each result's
		/// infos entry is the caller's own LoadInfo object after it has been mutated.
		/// </summary>
		public async static Task<LoadHelper<GeneralCommunity>> GetGroups(List<Account> accounts, string searchAttributes, List<LoadInfo> loadHelper, int count = 10)
		{
			LoadHelper<GeneralCommunity> temp = new LoadHelper<GeneralCommunity>();
			temp.data = new List<GeneralCommunity>();
			temp.infos = new List<LoadInfo>();

			for (int i = 0; i < accounts.Count; i++)
			{
				LoadHelper<GeneralCommunity> tempAllSearch = new LoadHelper<GeneralCommunity>();
				LoadInfo tempInfo = loadHelper.FirstOrDefault(inforespond => inforespond.AccountId == accounts[i]._id);
				{
					if (tempInfo != null)
					{
						switch (accounts[i].NetworkType)
						{
							case "RALLENIX":
								{
									tempAllSearch = await GetRallenixGroupsWithLoad(accounts[i], searchAttributes, tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
							case "VKontakte":
								{
									tempAllSearch = await GetVkontakteGroupsWithLoad(accounts[i], searchAttributes, tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
							case "Facebook":
								{
									tempAllSearch = await GetFacebookGroupsWithLoad(accounts[i], searchAttributes, tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
						}
					}
				}
			}

			return temp;
		}

		/// <summary>
		/// Searches RALLENIX groups and maps each CCommunityPage into a GeneralCommunity with
		/// NetworkType "RALLENIX" and CommunityType "Group". PageInfo.PageId repeats the group _id.
		/// </summary>
		private static async Task<LoadHelper<GeneralCommunity>> GetRallenixGroupsWithLoad(Account account,string query, LoadInfo loadInfo = null, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			List<GeneralCommunity> searchedGroups = new List<GeneralCommunity>();

			var rallenixGroupsList = new LoadHelper<GeneralCommunity>();
			rallenixGroupsList.data = new List<GeneralCommunity>();
			rallenixGroupsList.infos = new List<LoadInfo>();
			var searchGroups = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts
				rallenixApi.NewSearchGroups(new RequestCallback<ListRALLENIX<CCommunityPage>>((foundGroups) =>
				{
					if (foundGroups != null)
					{
						searchedGroups.AddRange(foundGroups.data.Select(group => new GeneralCommunity()
						{
							_id = group._id,
							AccountId = account._id,
							NetworkType = "RALLENIX",
							PageInfo = new PageInfo()
							{
								Name = group.Name,
								AvatarUrl = group.AvatarUrl,
								PageId = group._id
							},
							CommunityType = "Group",
						}));
						rallenixGroupsList.data.AddRange(searchedGroups);
						// The offset advances by count whatever the page size: "0" with count 10
						// becomes "10".
						loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
						rallenixGroupsList.infos.Add(loadInfo);
						rallenixGroupsList.totalCount = foundGroups.total;

						mre.Set();
					}
					else
					{
						mre.Set();
					}
				}),
				((err) =>
				{
					mre.Set();
				}), query, count.ToString(), loadInfo.Cursor
                );
				mre.WaitOne(20000);

				return rallenixGroupsList;
			});

			return searchGroups;
		}

		/// <summary>
		/// Fetches one page of VKontakte groups. Cursor is an integer offset advanced by the number
		/// of groups mapped, and loadInfo.AccountId is overwritten with this account's _id.
		/// </summary>
		private static async Task<LoadHelper<GeneralCommunity>> GetVkontakteGroupsWithLoad(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			var searchedPages = new LoadHelper<GeneralCommunity>();
			searchedPages.data = new List<GeneralCommunity>();
			searchedPages.infos = new List<LoadInfo>();


			var vkSearchGroupsAPI = await new TaskFactory().StartNew(() =>
			{
				var vkApi = new VKRepository(account.SourceNetworkId, account.Token);

				vkApi.SearchGroups(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((vkgroups) =>
				{
					try
					{
						lock (resultLock)
						{
							if (vkgroups.response.items.Count != 0)
							{
								searchedPages.data = VKontakteMapper.MapToGeneralCommunityList(vkgroups.response);
								// For example, Cursor "30" with 10 mapped groups becomes "40". An
								// empty page leaves Cursor as it was and adds no infos entry.
								loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + searchedPages.data.Count).ToString();
								loadInfo.AccountId = account._id;

								searchedPages.totalCount = vkgroups.response.count;
								searchedPages.infos.Add(loadInfo);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), searchAttributes, count.ToString(), loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedPages;
			});

			return vkSearchGroupsAPI;
		}

		/// <summary>
		/// Fetches one page of Facebook groups. Here Cursor holds the response's paging.next value
		/// rather than a number, and it is sent back unchanged on the next call.
		/// </summary>
		public async static Task<LoadHelper<GeneralCommunity>> GetFacebookGroupsWithLoad(Account account, string searchAttrs, LoadInfo loadInfo, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			LoadHelper<GeneralCommunity> searchedPages = new LoadHelper<GeneralCommunity>();
			searchedPages.data = new List<GeneralCommunity>();
			searchedPages.infos = new List<LoadInfo>();


			var taskAPI = new TaskFactory();

			string query = "";

			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					case 0:
						query = attr.Value;
						break;
				}
			}

			var searchFbGroups = await taskAPI.StartNew(() =>
			{
				var api = new FacebookRepository(account.Token);

				api.SearchGroups(new RequestCallback<FbEdge<FbGroup>>((fbGroups) =>
				{
					try
					{
						lock (resultLock)
						{
							if (fbGroups != null)
							{
								var tempFbGroupsList = FacebookMapper.MapToGeneralCommunityList(fbGroups);
								searchedPages.data = tempFbGroupsList;
								// When fewer than count groups come back, Cursor is set to "0";
								// otherwise it becomes paging.next. With count 10, a page of 7
								// groups gives "0", while a full page of 10 stores the next-page
								// value from the response.
								loadInfo.Cursor = tempFbGroupsList.Count < count ? "0" : fbGroups.paging.next;
								loadInfo.AccountId = account._id;
								// Facebook's summary.total_count is used when the response
								// includes a summary. Otherwise totalCount falls back to the size
								// of this page.
								if (fbGroups.summary != null)
								{
									searchedPages.totalCount = fbGroups.summary.total_count;
								}
								else
								{
									searchedPages.totalCount = fbGroups.data.Count;
								}
								searchedPages.infos.Add(loadInfo);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((errorCallback) =>
				{
					mre.Set();
				}), query, count.ToString(), loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedPages;
			});

			//return list of profiles
			return searchFbGroups;
		}

		/// <summary>
		/// This is the paged image search. RALLENIX accounts search by the tag in key 0, and
		/// VKontakte accounts search photos; other network types are ignored. totalCount sums the
		/// per-account totals.
		/// </summary>
		public async static Task<LoadHelper<GeneralImage>> GetImages(List<Account> accounts, string searchAttributes, List<LoadInfo> loadHelper, int count = 10)
		{
			LoadHelper<GeneralImage> result = new LoadHelper<GeneralImage>();
			result.data = new List<GeneralImage>();
			result.infos = new List<LoadInfo>();

			for (int i = 0; i < accounts.Count; i++)
			{
				var tempAllSearch = new LoadHelper<GeneralImage>();
				var tempInfo = loadHelper.FirstOrDefault(inforespond => inforespond.AccountId == accounts[i]._id);
				// An account with no LoadInfo in loadHelper is skipped before the dispatch.
				if (tempInfo == null)
				{
					continue;
				}

				switch (accounts[i].NetworkType)
				{
					case "RALLENIX":
						tempAllSearch = await GetRallenixImageByTag(accounts[i], searchAttributes, tempInfo, count);
						result.data.AddRange(tempAllSearch.data);
						result.infos.AddRange(tempAllSearch.infos);
						result.totalCount += tempAllSearch.totalCount;
						break;
					case "VKontakte":
						tempAllSearch = await GetVkImagesWithLoad(accounts[i], searchAttributes, tempInfo, count);
						result.data.AddRange(tempAllSearch.data);
						result.infos.AddRange(tempAllSearch.infos);
						result.totalCount += tempAllSearch.totalCount;
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Fetches one page of VKontakte photos and advances the numeric Cursor by the number
		/// mapped. For example, "0" with 10 photos becomes "10". An empty page changes neither
		/// Cursor nor infos.
		/// </summary>
		public async static Task<LoadHelper<GeneralImage>> GetVkImagesWithLoad(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			var searchedImages = new LoadHelper<GeneralImage>();
			searchedImages.data = new List<GeneralImage>();
			searchedImages.infos = new List<LoadInfo>();

			var vkImages = await new TaskFactory().StartNew(() =>
			{
				var vkApi = new VKRepository(account.SourceNetworkId, account.Token);

				vkApi.SearchPhotos(new RequestCallback<VKGenericRoot<VKList<VKPhoto>>>((vkphotos) =>
				{
					try
					{
						lock (resultLock)
						{
							//result found
							if (vkphotos.response.items.Count != 0)
							{
								searchedImages.data = VKontakteMapper.MapToImages(vkphotos.response);
								loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + searchedImages.data.Count).ToString();
								loadInfo.AccountId = account._id;

								searchedImages.totalCount = vkphotos.response.count;
								searchedImages.infos.Add(loadInfo);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), searchAttributes, count.ToString(), loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedImages;
			});

			return vkImages;
		}

		/// <summary>
		/// Collects images attached to tweets matching the search. A Cursor of "0" is sent as null
		/// for the first page. This method never sets totalCount, so it stays at the LoadHelper's
		/// default.
		/// </summary>
		public async static Task<LoadHelper<GeneralImage>> GetTweeterImagesWithLoad(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var searchedImages = new LoadHelper<GeneralImage>();
			searchedImages.data = new List<GeneralImage>();
			searchedImages.infos = new List<LoadInfo>();

			var twitterAPI = new TaskFactory();
			var tweetsLock = new Object();
			var mre = new ManualResetEvent(false);

			var searchTwitterImages = await twitterAPI.StartNew(() =>
			{
				var twApi = new TwitterRepository(account.Token, account.TokenSecret);
				twApi.SearchTweetImages(new RequestCallback<SearchResult>((twImages) =>
				{
					try
					{
						lock (tweetsLock)
						{
							if (twImages != null)
							{
								foreach (var tweet in twImages.statuses)
								{
									// A single tweet can map to several images, so data can hold
									// more entries than there were statuses.
									searchedImages.data.AddRange(TwitterMapper.MapToGeneralImage(tweet));
								}
								// fulfill loadinfo with data to get data from next cursor in future load
								loadInfo.Cursor = searchedImages.data.Last()._id;
								loadInfo.AccountId = account._id;

								//drop incorrect post(last)
								if (searchedImages.data.Count > Convert.ToInt32(count) - 1)
								{
									// Cursor takes the last image's _id before that image is
									// removed once data reaches count. With count 10 and 12
									// images, Cursor is the twelfth image's id and 11 images are
									// returned. With no images, Last() throws and the catch
									// releases the wait.
									searchedImages.data.Remove(searchedImages.data.Last());
								}

								searchedImages.infos.Add(loadInfo);
								mre.Set();
							}
						}
					}
					catch
					{
						mre.Set();
					}
				}), ((errorCallback) =>
				{
					mre.Set();
				}), searchAttributes, count.ToString(), loadInfo.Cursor == "0" ? null : loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedImages;
			});

			return searchTwitterImages;
		}

		/// <summary>
		/// This is the paged event search for RALLENIX, VKontakte and Facebook accounts. Accounts
		/// are visited in list order, each fetcher is awaited in turn, and per-account totals are
		/// summed into totalCount.
		/// </summary>
		public async static Task<LoadHelper<GeneralCommunity>> GetEvents(List<Account> accounts, string searchAttributes, List<LoadInfo> loadHelper, int count = 10)
		{
			LoadHelper<GeneralCommunity> temp = new LoadHelper<GeneralCommunity>();
			temp.data = new List<GeneralCommunity>();
			temp.infos = new List<LoadInfo>();
			for (int i = 0; i < accounts.Count; i++)
			{
				LoadHelper<GeneralCommunity> tempAllSearch = new LoadHelper<GeneralCommunity>();
				LoadInfo tempInfo = loadHelper.FirstOrDefault(inforespond => inforespond.AccountId == accounts[i]._id);
				{
					if (tempInfo != null)
					{
						switch (accounts[i].NetworkType)
						{
							case "RALLENIX":
								{
									tempAllSearch = await GetRallenixEventsWithLoad(accounts[i], searchAttributes, tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
							case "VKontakte":
								{
									tempAllSearch = await GetVkontakteEventsWithLoad(accounts[i], searchAttributes, tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
							case "Facebook":
								{
									tempAllSearch = await GetFacebookEventsWithLoad(accounts[i], searchAttributes, tempInfo, count);
									temp.data.AddRange(tempAllSearch.data);
									temp.infos.AddRange(tempAllSearch.infos);
									temp.totalCount += tempAllSearch.totalCount;
									break;
								}
						}
					}
				}
			}

			return temp;
		}

		/// <summary>
		/// Searches RALLENIX events and maps them with CommunityType "Event". Unlike the group
		/// mapper, it leaves PageInfo.PageId unset. The offset advances by the requested count.
		/// </summary>
		private static async Task<LoadHelper<GeneralCommunity>> GetRallenixEventsWithLoad(Account account,string query, LoadInfo loadInfo = null, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			List<GeneralCommunity> searchedEvents = new List<GeneralCommunity>();

			var rallenixEventsList = new LoadHelper<GeneralCommunity>();
			rallenixEventsList.data = new List<GeneralCommunity>();
			rallenixEventsList.infos = new List<LoadInfo>();
			var searchProfiles = await new TaskFactory().StartNew(() =>
			{
				var rallenixApi = new ClientApi(account.Token);
				//Cursor - count of starting result, count - limit of posts
				rallenixApi.NewSearchEvents(new RequestCallback<ListRALLENIX<CCommunityPage>>((foundEvents) =>
				{
					if (foundEvents != null)
					{
						searchedEvents.AddRange(foundEvents.data.Select(fevent => new GeneralCommunity()
						{
							_id = fevent._id,
							AccountId = account._id,
							NetworkType = "RALLENIX",
							PageInfo = new PageInfo()
							{
								Name = fevent.Name,
								AvatarUrl = fevent.AvatarUrl
							},
							CommunityType = "Event",
						}));
						rallenixEventsList.data.AddRange(searchedEvents);
						// Cursor "20" with count 10 becomes "30", even when the server returned
						// fewer than 10 events.
						loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + count).ToString();
						rallenixEventsList.infos.Add(loadInfo);
						rallenixEventsList.totalCount = foundEvents.total;

						mre.Set();
					}
					else
					{
						mre.Set();
					}
				}),
				((err) =>
				{
					mre.Set();
				}), query, count.ToString(), loadInfo.Cursor
                );
				mre.WaitOne(20000);

				return rallenixEventsList;
			});

			return searchProfiles;
		}

		/// <summary>
		/// Fetches one page of VKontakte events at the integer offset in Cursor and advances the
		/// offset by the number of events mapped. It also stamps loadInfo.AccountId with this
		/// account's _id.
		/// </summary>
		public async static Task<LoadHelper<GeneralCommunity>> GetVkontakteEventsWithLoad(Account account, string searchAttributes, LoadInfo loadInfo, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			var searchedPages = new LoadHelper<GeneralCommunity>();
			searchedPages.data = new List<GeneralCommunity>();
			searchedPages.infos = new List<LoadInfo>();

			var searchGroups = await new TaskFactory().StartNew(() =>
			{
				var vkApi = new VKRepository(account.SourceNetworkId, account.Token);

				vkApi.SearchEvents(new RequestCallback<VKGenericRoot<VKList<VKGroup>>>((vkgevents) =>
				{
					try
					{
						lock (resultLock)
						{
							if (vkgevents.response.items.Count != 0)
							{
								searchedPages.data = VKontakteMapper.MapToGeneralCommunityList(vkgevents.response);
								loadInfo.Cursor = (int.Parse(loadInfo.Cursor) + searchedPages.data.Count).ToString();
								loadInfo.AccountId = account._id;
								searchedPages.totalCount = vkgevents.response.count;
								searchedPages.infos.Add(loadInfo);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((err) =>
				{
					mre.Set();
				}), searchAttributes, count.ToString(),loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedPages;
			});

			return searchGroups;
		}

		/// <summary>
		/// Fetches one page of Facebook events, reading key 0 of the attribute JSON as the query.
		/// Cursor carries Facebook's paging.next value between calls.
		/// </summary>
		public async static Task<LoadHelper<GeneralCommunity>> GetFacebookEventsWithLoad(Account account, string searchAttrs, LoadInfo loadInfo, int count = 10)
		{
			var mre = new ManualResetEvent(false);
			var resultLock = new Object();

			//list of profiles
			var searchedPages = new LoadHelper<GeneralCommunity>();
			searchedPages.data = new List<GeneralCommunity>();
			searchedPages.infos = new List<LoadInfo>();


			var taskAPI = new TaskFactory();

			string query = "";

			var jsonAttr = JsonConvert.DeserializeObject<Dictionary<int, string>>(searchAttrs);
			foreach (var attr in jsonAttr)
			{
				switch (attr.Key)
				{
					case 0:
						query = attr.Value;
						break;
				}
			}

			var searchFbEvents = await taskAPI.StartNew(() =>
			{
				var api = new FacebookRepository(account.Token);

				api.SearchEvents(new RequestCallback<FbEdge<FbEvent>>((fbEvents) =>
				{
					try
					{
						lock (resultLock)
						{
							if (fbEvents != null)
							{
								var tempFbEventsList = FacebookMapper.MapToGeneralCommunityList(fbEvents);

								searchedPages.data = tempFbEventsList;
								// A page shorter than count sets Cursor to "0"; otherwise it
								// becomes paging.next. With count 10, eight events give "0".
								loadInfo.Cursor = tempFbEventsList.Count < count ? "0" : fbEvents.paging.next;
								loadInfo.AccountId = account._id;
								// summary.total_count is preferred when it is present. Otherwise
								// the total is just this page's size, for example 8.
								if (fbEvents.summary != null)
								{
									searchedPages.totalCount = fbEvents.summary.total_count;
								}
								else
								{
									searchedPages.totalCount = fbEvents.data.Count;
								}
								searchedPages.infos.Add(loadInfo);
							}
							mre.Set();
						}
					}
					catch (Exception)
					{
						mre.Set();
					}
				}), ((errorCallback) =>
				{
					mre.Set();
				}), query, count.ToString(), loadInfo.Cursor);

				mre.WaitOne(20000);

				return searchedPages;
			});

			return searchFbEvents;
		}

		#endregion
	}
}
