/*
 * Blocking adapters that create, delete and fill photo albums and upload avatars and covers for a
 * RALLENIX, Facebook or VKontakte account, picking the backend from Account.NetworkType where a
 * method serves more than one network. The clients used here report results only through success
 * and error callbacks. Each method stores the outcome in a captured local, signals a
 * ManualResetEvent from the callback and blocks on WaitOne, usually inside a TaskFactory.StartNew
 * task so the caller can await it. Some waits are capped at 20000 ms and others have none; when a
 * wait times out, the local's initial value is returned. ClientApi calls run themselves again
 * after GetPage.RefreshTokens when the error message contains "401".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;

namespace RALLENIX.Core.Sender
{
    /// <summary>
    /// Holds no state of its own. Each method builds its own client or repository from the
    /// account's token, so calls share only the Account object, whose tokens GetPage.RefreshTokens
    /// may update.
    /// </summary>
    public static class PostAlbum
    {
        /// <summary>
        /// Returns the PreviewUrl of the first image the ClientApi reports, or null when the
        /// callback delivers a null or empty list. A pool thread stays blocked, with no timeout,
        /// until one of the two callbacks fires.
        /// </summary>
        public static async Task<string> UploadNewAvatar(Account account, string pageId, byte[] photoBytes,
            string photoName)
        {
            var tFactory = new TaskFactory();
            var newPhoto = new List<GeneralImageInfo>();
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                var client = new ClientApi(account.Token);
                client.UploadNewAvatar(
                    success =>
                    {
                        // The success callback replaces the whole list, so a null result here
                        // reaches the null check below.
                        newPhoto = success;
                        mre.Set();
                    },
                    async err =>
                    {
                        // Retries only when the error text contains "401" and the account still
                        // has a token. After the refresh the method calls itself and wraps the
                        // returned URL in a new image entry, so the First() read below picks it
                        // up. Any other error leaves the list empty, and the method returns null.
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            newPhoto.Add(new GeneralImageInfo
                            {
                                PreviewUrl =
                                    await
                                        UploadNewAvatar(account, pageId, photoBytes, photoName)
                            });
                        }
                        // This runs after the awaited retry finishes, because code after an await
                        // in this lambda resumes only once the nested upload completes. WaitOne
                        // below therefore sees the retried URL.
                        mre.Set();
                    }, photoBytes, photoName, pageId);

                // No timeout: if the client invokes neither callback, this task never completes.
                mre.WaitOne();
                if (newPhoto != null && newPhoto.FirstOrDefault() != null)
                {
                    return newPhoto.First().PreviewUrl;
                }
                return null;
            });
        }

        /// <summary>
        /// Same flow as UploadNewAvatar but against the group avatar endpoint. A null account
        /// returns null before any task is started.
        /// </summary>
        public static async Task<string> UploadNewGroupAvatar(Account account, string pageId, byte[] photoBytes,
            string photoName)
        {
            if (account == null)
            {
                return null;
            }
            var tFactory = new TaskFactory();
            var newPhoto = new List<GeneralImageInfo>();
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                var client = new ClientApi(account.Token);
                client.UploadNewGroupAvatar(
                    success =>
                    {
                        newPhoto = success;
                        mre.Set();
                    },
                    async err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            newPhoto.Add(new GeneralImageInfo
                            {
                                PreviewUrl =
                                    await
                                        UploadNewGroupAvatar(account, pageId, photoBytes, photoName)
                            });
                        }
                        mre.Set();
                    }, photoBytes, photoName, pageId);
                mre.WaitOne();

                if (newPhoto != null && newPhoto.FirstOrDefault() != null)
                {
                    return newPhoto.First().PreviewUrl;
                }
                return null;
            });
        }

        /// <summary>
        /// Uploads several files in one client call and returns the image list the client reports.
        /// On an error without "401", the empty list created below is returned rather than null.
        /// </summary>
        public static async Task<List<GeneralImageInfo>> AddPhotoToRallenixAlbum(Account account, string pageId,
            string albumId, List<byte[]> bytePhoto,
            List<string> fileNames, bool isEmpty, string authorId = null)
        {
            // With no author given, the page counts as its own author. For example, pageId "p1"
            // with authorId null sends "p1" as both values.
            if (authorId == null)
            {
                authorId = pageId;
            }
            var tFactory = new TaskFactory();
            var photos = new List<GeneralImageInfo>();
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                {
                    var client = new ClientApi(account.Token);
                    client.AddPhotoToAlbum(
                        success =>
                        {
                            photos = success;
                            mre.Set();
                        },
                        async err =>
                        {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                            {
                                GetPage.RefreshTokens(account);
                                // The whole list from the retry replaces the local one before the
                                // event is set.
                                photos = await AddPhotoToRallenixAlbum(account, pageId, albumId, bytePhoto,
                                    fileNames, isEmpty, authorId);
                            }
                            mre.Set();
                        }, pageId, authorId, albumId, bytePhoto, fileNames, isEmpty);
                    mre.WaitOne();
                    return photos;
                }
            });
        }

        /// <summary>
        /// Dispatches on NetworkType, and an unrecognised type leaves result as string.Empty. The
        /// return differs by branch: the RALLENIX and Facebook helpers give string.Empty on
        /// failure, while the VK helper starts from "1" and may return an error code instead.
        /// </summary>
        public static async Task<string> CreateNewAlbum(string name, string description,
            Account acc, string userId = null)
        {
            var tFactory = new TaskFactory();
            var result = string.Empty;
            return await tFactory.StartNew(() =>
            {
                switch (acc.NetworkType)
                {
                    case "RALLENIX":
                        // RALLENIX albums default to the account's own network id as owner.
                        if (userId == null)
                        {
                            userId = acc.SourceNetworkId;
                        }
                        result = CreateNewRALLENIXAlbum(acc, name, description, userId);
                        break;
                    case "Facebook":
                        result = CreateNewFBAlbum(acc, name, description);
                        break;
                    case "VKontakte":
                        result = CreateNewVKAlbum(acc, name, description, userId);
                        break;
                }
                return result;
            });
        }


        /// <summary>
        /// Synchronous, so the calling thread blocks for up to 20000 ms (WaitOne takes
        /// milliseconds). If that time passes without a callback, string.Empty is returned.
        /// </summary>
        public static string CreateNewRALLENIXAlbum(Account account, string name, string description, string myRALLENIXPageId)
        {
            var mre = new ManualResetEvent(false);
            var result = string.Empty;
            var client = new ClientApi(account.Token);
            client.CreateAlbum(
                success =>
                {
                    result = success;
                    mre.Set();
                },
                err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        // The retry runs inside the error callback, so its own 20000 ms wait
                        // overlaps the outer wait below rather than restarting it.
                        result = CreateNewRALLENIXAlbum(account, name, description, myRALLENIXPageId);
                    }
                    mre.Set();
                }, myRALLENIXPageId, name, description);
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// Creates the album under the account's own SourceNetworkId and returns its id. It returns
        /// string.Empty for a null album, an exception in the callback, an error callback or a
        /// 20000 ms timeout, and it makes no token refresh.
        /// </summary>
        public static string CreateNewFBAlbum(Account acc, string name, string description)
        {
            var mre = new ManualResetEvent(false);
            var result = string.Empty;
            var fbRep = new FacebookRepository(acc.Token);
            fbRep.CreateNewPhotoAlbum(
                newAlbum =>
                {
                    // The catch still sets the event if reading the album throws, so the wait
                    // below does not have to run to its full timeout.
                    try
                    {
                        if (newAlbum != null)
                            result = newAlbum.id;
                        mre.Set();
                    }
                    catch (Exception)
                    {
                        mre.Set();
                    }
                },
                errorCallback => { mre.Set(); },
                acc.SourceNetworkId, name, description);
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// Returns the boolean the client reports. An error without "401" or a 20000 ms timeout
        /// gives false, and the 401 path stores the result of a fresh awaited call.
        /// </summary>
        public static async Task<bool> ChangeAlbumCover(Account account, string pageId, string albumId, string cover)
        {
            var tFactory = new TaskFactory();
            var result = false;
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                var client = new ClientApi(account.Token);
                client.ChangeAlbumCover(success =>
                {
                    result = success;
                    mre.Set();
                },
                    async err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await ChangeAlbumCover(account, pageId, albumId, cover);
                        }
                        mre.Set();
                    }, pageId, albumId, cover);
                mre.WaitOne(20000);
                return result;
            });
        }

        /// <summary>
        /// Returns the cover string the client reports, or string.Empty on an error without "401".
        /// The wait has no timeout.
        /// </summary>
        public static async Task<string> UploadNewUserCover(Account account, byte[] bytePhoto)
        {
            var tFactory = new TaskFactory();
            var cover = string.Empty;
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                var client = new ClientApi(account.Token);
                client.UploadNewUserCover(success =>
                {
                    cover = success;
                    mre.Set();
                },
                    async err =>
                    {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            cover = await UploadNewUserCover(account, bytePhoto);
                        }
                        mre.Set();
                    }, bytePhoto);
                mre.WaitOne();
                return cover;
            });
        }

        /// <summary>
        /// Uploads one URL at a time, awaiting each task before the next starts, so ids come back
        /// in urlList order. URLs that fail, time out after 20000 ms or yield a null photo are
        /// skipped. With three URLs where the second fails, the result holds two ids, and an empty
        /// urlList returns an empty list.
        /// </summary>
        public static async Task<List<string>> UploadPhotoToFBAlbumFromUrls(Account acc, string albumId,
            List<string> urlList)
        {
            var tFactory = new TaskFactory();
            var photoIds = new List<string>();

            foreach (string url in urlList)
            {
                // Declared fresh on each iteration, so an id from an earlier URL cannot carry over
                // into a later one that fails.
                string newPhotoId = null;
                var mre = new ManualResetEvent(false);
                await tFactory.StartNew(() =>
                {
                    mre.Reset();
                    var fbRep = new FacebookRepository(acc.Token);
                    fbRep.AddPhotoToAlbumFromUrl(
                        newPhoto =>
                        {
                            try
                            {
                                if (newPhoto != null)
                                    newPhotoId = newPhoto.id;
                                mre.Set();
                            }
                            catch (Exception)
                            {
                                mre.Set();
                            }
                        },
                        errorCallback => { mre.Set(); },
                        albumId, url);
                    mre.WaitOne(20000);
                    // Adding to the shared list from inside the task is sequential, because the
                    // loop awaits each task before starting another.
                    if (newPhotoId != null)
                        photoIds.Add(newPhotoId);
                });
            }
            return photoIds;
        }

        /// <summary>
        /// Uploads the files one after another and returns true if at least one upload reported a
        /// non-null result. Errors are not told apart, and an empty list returns false. fileNames
        /// is read with the same index, so it must be at least as long as bytePhotos.
        /// </summary>
        public static async Task<bool> AddPhotosToFBAlbumFromFiles(Account fbAccount, string albumId,
            List<string> fileNames, List<byte[]> bytePhotos)
        {
            var tFactory = new TaskFactory();
            var result = false;
            var mre = new ManualResetEvent(false);
            for (int i = 0; i < bytePhotos.Count; i++)
            {
                // The lambda captures the loop variable i. Because each task is awaited before i
                // advances, every task reads the index it was started for.
                await tFactory.StartNew(() =>
                {
                    // One event serves every iteration, so it is reset before each upload. This
                    // makes WaitOne wait for this file's callback rather than pass on the previous
                    // file's Set.
                    mre.Reset();
                    var fbRep = new FacebookRepository(fbAccount.Token);
                    fbRep.AddPhotoToAlbumFromFile(
                        success =>
                        {
                            if (success != null)
                                result = true;
                            mre.Set();
                        },
                        error =>
                        {
                            mre.Set();
                        },
                        albumId, fileNames[i], bytePhotos[i]);
                    mre.WaitOne();
                });
            }
            return result;
        }

        /// <summary>
        /// The returned string means different things per network. RALLENIX gives the first image's
        /// ImageId or null, Facebook and VK give their helpers' status strings, and any other
        /// network gives null.
        /// </summary>
        public static async Task<string> AddPhotoToAlbumFromFile(Account acc, string albumId,
            byte[] bytePhoto, string fileName, string jsonTagList, bool isEmpty = false, string collectionId = null)
        {
            string result = null;
            if (acc.NetworkType == "RALLENIX")
            {
                // The collection defaults to the account's own id, while the author passed on is
                // the account's SourceNetworkId.
                if (collectionId == null)
                {
                    collectionId = acc.SourceNetworkId;
                }
                var photos = await AddPhotoToRallenixAlbum(acc, collectionId, albumId, new List<byte[]> { bytePhoto },
                    new List<string> { fileName }, isEmpty, acc.SourceNetworkId);
                if (photos != null && photos.Count != 0)
                {
                    result = photos.First().ImageId;
                }
            }
            else if (acc.NetworkType == "Facebook")
            {
                result = await AddPhotoToFBAlbumFromFile(acc, albumId, fileName, bytePhoto);
            }
            else if (acc.NetworkType == "VKontakte")
            {
                // Here collectionId is passed as the VK group id, which the helper trims before
                // use.
                result = await AddPhotoToVKAlbumFromFile(acc, albumId, collectionId, fileName, bytePhoto);
            }
            return result;
        }

        /// <summary>
        /// Returns "1" unless the success callback receives a non-null value, which turns the
        /// result into "0". The error callback leaves "1", and the wait has no timeout.
        /// </summary>
        public static async Task<string> AddPhotoToFBAlbumFromFile(Account fbAccount, string albumId, string fileName,
            byte[] bytePhoto)
        {
            var tFactory = new TaskFactory();
            var result = "1";
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                var fbRep = new FacebookRepository(fbAccount.Token);
                fbRep.AddPhotoToAlbumFromFile(success =>
                {
                    if (success != null)
                    {
                        result = "0";
                    }
                    mre.Set();
                },
                    error => { mre.Set(); },
                    albumId, fileName, bytePhoto);
                mre.WaitOne();
                return result;
            });
        }

        /// <summary>
        /// Uses the same "1"/"0" scheme as the Facebook variant. An error carrying an "error_code"
        /// entry in Exception.Data returns that entry's text instead, and the wait is capped at
        /// 20000 ms.
        /// </summary>
        public static async Task<string> AddPhotoToVKAlbumFromFile(Account vkAccount, string albumId, string groupId, string fileName,
            byte[] bytePhoto)
        {
            var tFactory = new TaskFactory();
            var result = "1";
            var mre = new ManualResetEvent(false);
            if (groupId != null)
            {
                // Drops the first character of the group id, so "a5" becomes "5". An empty string
                // here makes Substring throw ArgumentOutOfRangeException before any task starts.
                groupId = groupId.Substring(1);
            }
            return await tFactory.StartNew(() =>
            {
                var vkRep = new VKRepository(vkAccount.TokenSecret, vkAccount.Token);
                vkRep.AddPhotoToAlbumFromFile(success =>
                {
                    if (success != null)
                    {
                        result = "0";
                    }
                    mre.Set();
                },
                    error =>
                    {
                        if (error.Data.Contains("error_code"))
                        {
                            result = error.Data["error_code"].ToString();
                        }
                        mre.Set();
                    },
                    albumId, fileName, bytePhoto, groupId);
                mre.WaitOne(20000);
                return result;
            });
        }

        /// <summary>
        /// Handles only RALLENIX and VKontakte; any other NetworkType returns false without a call.
        /// </summary>
        public static async Task<bool> DeleteAlbum(string albumId, Account acc, string communityId = null)
        {
            var tFactory = new TaskFactory();
            var result = false;
            return await tFactory.StartNew(() =>
            {
                switch (acc.NetworkType)
                {
                    case "RALLENIX":
                        // As with creation, a missing community falls back to the account's own
                        // id.
                        if (communityId == null)
                        {
                            communityId = acc.SourceNetworkId;
                        }
                        result = DeleteRALLENIXAlbum(acc, albumId, communityId);
                        break;
                    case "VKontakte":
                        result = DeleteVKAlbum(acc, albumId, communityId);
                        break;
                }
                return result;
            });
        }

        /// <summary>
        /// Synchronous delete with the same refresh-and-recurse handling of "401" errors as the
        /// other ClientApi calls. It returns false on other errors or after 20000 ms.
        /// </summary>
        public static bool DeleteRALLENIXAlbum(Account account, string albumId, string pageId)
        {
            var result = false;
            var mre = new ManualResetEvent(false);

            var client = new ClientApi(account.Token);
            client.DeleteAlbum(
                success =>
                {
                    result = success;
                    mre.Set();
                },
                err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = DeleteRALLENIXAlbum(account, albumId, pageId);
                    }
                    mre.Set();
                }, albumId, pageId);
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// Returns true only when the response field equals the string "1". A null response, any
        /// other value, an error or a timeout leaves false, and a null communityId is passed
        /// through unchanged.
        /// </summary>
        public static bool DeleteVKAlbum(Account vkAccount, string albumId, string communityId = null)
        {
            var tFactory = new TaskFactory();
            var result = false;
            var mre = new ManualResetEvent(false);
            var vkRep = new VKRepository(vkAccount.TokenSecret, vkAccount.Token);
            vkRep.DeleteAlbum(success =>
            {
                if (success != null)
                {
                    if (success.response == "1")
                    {
                        result = true;
                    }
                }
                mre.Set();
            },
                error =>
                {
                    // Both branches leave result false, so the error_code check does not change
                    // the outcome.
                    if (error.Data.Contains("error_code"))
                    {
                        result = false;
                    }
                    mre.Set();
                },
                albumId, communityId);
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// Single-URL form of UploadPhotoToFBAlbumFromUrls. It returns the new photo id, or null on
        /// an error, a null photo or a 20000 ms timeout.
        /// </summary>
        public static async Task<string> UploadPhotoToFBAlbum(Account fbAccount, string albumId, string url)
        {
            var tFactory = new TaskFactory();
            string newPhotoId = null;
            var mre = new ManualResetEvent(false);
            return await tFactory.StartNew(() =>
            {
                var fbRep = new FacebookRepository(fbAccount.Token);
                fbRep.AddPhotoToAlbumFromUrl(
                    newPhoto =>
                    {
                        try
                        {
                            if (newPhoto != null)
                                newPhotoId = newPhoto.id;
                            mre.Set();
                        }
                        catch (Exception)
                        {
                            mre.Set();
                        }
                    },
                    errorCallback => { mre.Set(); },
                    albumId, url);
                mre.WaitOne(20000);
                if (newPhotoId != null)
                {
                    return newPhotoId;
                }
                return null;
            });
        }

        /// <summary>
        /// Starts from "1". Success replaces it with the new album id from the response, and an
        /// error with an "error_code" entry in Exception.Data replaces it with that entry's text.
        /// Callers therefore get an id, an error code or "1" in the same string, and "1" also
        /// results from an error without that entry or from a timeout.
        /// </summary>
        public static string CreateNewVKAlbum(Account vkAccount, string name, string description, string userId = null)
        {
            var mre = new ManualResetEvent(false);
            var result = "1";
            var vkRep = new VKRepository(vkAccount.TokenSecret, vkAccount.Token);
            vkRep.CreateNewVKAlbum(newAlbum =>
            {
                if (newAlbum != null)
                    result = newAlbum.response.id;
                mre.Set();
            },
                error =>
                {
                    if (error.Data.Contains("error_code"))
                    {
                        result = error.Data["error_code"].ToString();
                    }
                    mre.Set();
                },
                name, description, userId);
            mre.WaitOne(20000);
            return result;
        }
    }
}
