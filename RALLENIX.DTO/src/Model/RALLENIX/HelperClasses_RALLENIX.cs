/*
 * Plain data-carrier classes for logins, registration, wall posts, media, tags and photo albums,
 * plus three static builders that turn a GeneralPage or a photo page into view-ready lists. The
 * two filter builders read the page's Account list and its AccountFilter list, and both leave out
 * accounts whose NetworkType is "RALLENIX". The album builder wraps an already-loaded photo page
 * and adds one comment-paging entry per photo. None of the classes hold shared state, and the
 * builders can be called in any order.
 */
using System;
using System.Collections.Generic;

using RALLENIX.DTO.Mongo;
using System.Linq;

namespace RALLENIX.DTO.Model.RALLENIX
{ 
    public class EmailConfirmationModel
	{
		public string EncodedString { get; set; }
	}

    public class LoginModel
    {
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
    }

    public class ListParam
    {
        public List<string> parts { get; set; }
    }
    public class AfterRegisterModel
    {
        public String PageId { get; set; }
        public String Email { get; set; } // email for xmpp server and gravatar
        public String Gravatar { get; set; } // Gravatar url
        public String Gender { get; set; }
        public DateTime Birthday { get; set; }
        public Byte[] PhotoBytes { get; set; }
        public String PhotoName { get; set; }
    }
    public class RegistrationStatusModel
    {
        public Token Token { get; set; }
        public Boolean IsRegistrationPassed { get; set; }
    }

    public class UpdateFriendshipModel
    {
        public DTO.Mongo.PageInfo  MyPageInfo { get; set; }
        public DTO.Mongo.PageInfo  OpponentPageInfo { get; set; }
    }

    /// <summary>
    /// Inherits every member of Mongo.Collection and adds only an integer Count.
    /// </summary>
    public class ItemsCount : Mongo.Collection
    {
        public int Count { get; set; }
    }
    public class FriendState
    {
        public String State { get; set; }
    }

    public class WallMessageContent
    {
        /// <summary>
        /// Content
        /// </summary>
        public List<byte[]> BytePhotosList { get; set; } // з моб додатку

        public string Text { get; set; } // коментар, якщо є

        public List<string> FileNamesList { get; set; } // назви файлів

        public double? latitude { get; set; } // географічні координати

        public double? longitude { get; set; } // географічні координати


        public  Geo Geo { get; set; }// geo from twiter 

        public string RepostId { get; set; }

        public List<MediaItem> FileMediaList { get; set; } // від джаватора
        public  PageInfo MyPageInfo { get; set; }
        public string PostId { get; set; } // id  wall_message
    }
    public class MediaItem
    {
        public string mediaUrl { get; set; } // посилання(якщо є) на малюнок
        public byte[] thumbnail { get; set; } // преф'юшка того ж фото
        public string type { get; set; } // тип - відео або фото
        public string fileName { get; set; } //ім'я файлу
        public string thumbnailLink { get; set; }//посиленя (якщо є) на мінюшку
        public bool isChecked { get; set; } //перевірений чи ні
    }
    public class NewWallMessageInfo
    {
        public string TwText { get; set; }

        public string FbText { get; set; }

        public string RallenixText { get; set; }

        public string VkText { get; set; }

        public string LiText { get; set; }

        public string  TwRule { get; set; }

        public List<string> AccountIdsList { get; set; }

        public  PageInfo MyPageInfo { get; set; }
    }

    public class ItemTagChange
    {
        public string ItemId { get; set; }  // Actually a User that change tag or tag name to...
        public string ItemType { get; set; }

        public string SubItemId { get; set; } 
        public string SubItemType { get; set; }

        public List<string> Tags { get; set; }
    }
    public class PageTagChange
    {
        public List<TagChange> Changes { get; set; } 
    }

    public class TagChange
    {
        public string Name { get; set; }  // Actually a User that change tag or tag name to...
        public string Action { get; set; }
    }
    /// <summary>
    /// Pairs a page-level change list with an item-level change, and either may be left null.
    /// </summary>
    public class TotalTagChange
    {
        public PageTagChange PageTagsChange { get; set; }

        public ItemTagChange ItemTagsChange { get; set; }
    }
    public class NewCommentData
    {
        public PageInfo CommentAuthor { get; set; }
        public PageTagChange TagChange { get; set; } // to load page tags
    }

    public class DisplayFilter
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsDefault { get; set; }
        public List<AccountInFilter> Accounts { get; set; }

        /// <summary>
        /// The result holds one DisplayFilter per AccountFilter, in the page's filter order, with
        /// Id, Name, IsDefault and IsEnabled copied from the filter. Each account entry in a filter
        /// is looked up by id in gp.Account to get its Name and NetworkType, while IsEnabled comes
        /// from the filter entry itself. An empty AccountFilter list gives an empty result, and a
        /// filter whose accounts are all "RALLENIX" ends up with an empty Accounts list.
        /// </summary>
        public static List<DisplayFilter> GeneralPageToDefaultFilters(GeneralPage gp)
        {
            List<DisplayFilter> resultList = new List<DisplayFilter>();
            foreach (AccountFilter af in gp.AccountFilter)
            {
                List<AccountInFilter> accList = new List<AccountInFilter>();
                DisplayFilter df = new DisplayFilter()
                {
                    Name = af.Name,
                    IsDefault = af.IsDefault,
                    IsEnabled = af.IsEnabled,
                    Id = af._id
                };

                foreach (AccountInfo acc in af.AccountList)
                {
                    // First throws InvalidOperationException when a filter refers to an account id
                    // that is not in gp.Account, and that aborts the whole conversion. If two
                    // accounts share an id, the first one wins.
                    Account oneAcc = gp.Account.First(a => a._id == acc.AccountId);
                    // Case-sensitive string equality, so a value such as "rallenix" is kept.
                    if (oneAcc.NetworkType != "RALLENIX")
                    {
                        accList.Add(new AccountInFilter()
                        {
                            AccountId = acc.AccountId,
                            IsEnabled = acc.IsEnabled,
                            Name = oneAcc.Name,
                            NetworkType = oneAcc.NetworkType
                        });
                    }
                }
                // Sorts by NetworkType, then by Name within the same type. For example, entries
                // (Y, "b"), (X, "z"), (X, "a") end up as (X, "a"), (X, "z"), (Y, "b").
                accList = accList.OrderBy(x => x.NetworkType).ThenBy(y=>y.Name).ToList();
                df.Accounts = accList;
                resultList.Add(df);
            }
            return resultList;
        }
    }

    public class AccountInFilter
    {

        public string AccountId { get; set; }
        public string Name { get; set; }
        public string NetworkType { get; set; }
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Lists every non-"RALLENIX" account on the page in gp.Account order, without sorting.
        /// IsEnabled is never set here, so every entry has its default value of false. A page with
        /// no such accounts returns an empty list.
        /// </summary>
        public static List<AccountInFilter> GeneralPageToAccountFilters(GeneralPage gp)
        {
            List<AccountInFilter> resultList = new List<AccountInFilter>();
            
            foreach(Account acc in gp.Account)
            {
                if (acc.NetworkType != "RALLENIX")
                {
                    resultList.Add(new AccountInFilter()
                    {
                        AccountId = acc._id,
                        Name = acc.Name,
                        NetworkType = acc.NetworkType
                    });
                }
            }

            return resultList;
        }
    }

    public class PhotoCommentsInfo
    {
        public string PhotoId { get; set; }
        public string Cursor { get; set; }
    }

    public class PhotosInAlbum
    {
        public LoadHelper<GeneralImageInfo> Photos { get; set; }
        public List<PhotoCommentsInfo> CommentInfos { get; set; }
        public string AlbumId { get; set; }
        public string AlbumName { get; set; }
        public string AccountId { get; set; }
        public string PageId { get; set; }
        public string NetworkType { get; set; }

        /// <summary>
        /// Copies the album fields and takes AccountId and NetworkType from acc, which must not be
        /// null. It then builds CommentInfos from photos.data, with one entry per photo in the same
        /// order; duplicates are kept and an empty data list gives an empty list. The photos object
        /// itself is stored, not copied.
        /// </summary>
        public static PhotosInAlbum GeneralImagesToPhotosInAlbum(LoadHelper<GeneralImageInfo> photos, string albumId, string albumName, Account acc, string pageId)
        {
            PhotosInAlbum resultPIA = new PhotosInAlbum()
            {
                Photos = photos,
                AlbumId = albumId,
                AlbumName = albumName,
                AccountId = acc._id,
                PageId = pageId,
                NetworkType = acc.NetworkType
            };
            List<PhotoCommentsInfo> pci = new List<PhotoCommentsInfo>();
            foreach(var one in photos.data)
            {
                // Every photo gets the same Cursor value "0", paired with that photo's ImageId.
                pci.Add(new PhotoCommentsInfo()
                {
                    Cursor = "0",
                    PhotoId = one.ImageId
                });
            }
            resultPIA.CommentInfos = pci;

            return resultPIA;
        }
    }
    /// <summary>
    /// Three string constants, "all", "notAll" and "nowhere", that callers can compare against
    /// instead of repeating the literals.
    /// </summary>
    public class ItemCurruncy
    {
        public const string All = "all";
        public const string NotAll = "notAll";
        public const string Nowhere = "nowhere";
    }
}
