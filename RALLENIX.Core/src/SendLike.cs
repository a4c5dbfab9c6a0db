/*
 * Sends like and unlike requests for posts, comments, photos and photo comments to a per-network
 * client, chosen by account.NetworkType. Each operation gives a success callback and an error
 * callback to a repository or ClientApi. It then blocks on a ManualResetEvent for at most 20
 * seconds and returns whatever flag the callbacks left, so an error or a timeout leaves false. The
 * photo entry points hand off to the helpers further down, and VKontakte photo paths go through
 * SetLikeVKObject or DeleteLikeVKObject, where a non-null result counts as success. A RALLENIX
 * call whose error message contains "401" refreshes the account's tokens and calls the same method
 * again.
 */
using RALLENIX.Core.Client;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;
using System;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core
{
    /// <summary>
    /// Holds only static methods and no fields, so every call builds its own client, event and
    /// result flag.
    /// </summary>
    public class SendLike
    {
        //Like
        public static async Task<bool> LikeToPost(Account account, string id, string type = "post", string postOwner = "null")
        {
            // Stays false unless a success callback runs before the wait ends; an error callback
            // only releases the wait. Note that postOwner defaults to the four-letter string
            // "null", not a null reference, and together with type it reaches only the VKontakte
            // branch and the retry.
            var response = false;
            var obj = new object();
            // Starts unsignalled and is set by each branch's callbacks; a ManualResetEvent stays
            // signalled once set, so any later WaitOne on it returns at once.
            var mre = new ManualResetEvent(false);
            switch (account.NetworkType)
            {
                case "VKontakte":
                    // VKontakte: the repository call runs on the calling thread, built from the
                    // account's TokenSecret and Token, and only the shared wait after the switch
                    // collects its outcome.
                    new VKRepository(account.TokenSecret, account.Token).AddLike(delegate(VKGenericRoot<VKLikes> vkLike)
                    {
                        lock (obj)
                        {
                            response = true;
                            mre.Set();
                        }
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, type, postOwner, id);
                    break;
                //Ждадим ответ и возвращаем результат.
                case "Facebook":
                    // Facebook: awaiting the task covers only the Like call on a pool thread; the
                    // callbacks themselves are waited for through the event.
                    await new TaskFactory().StartNew(() => new FacebookRepository(account.Token).Like(delegate(FbResponce t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, id));
                    // If a callback fires in time, the shared wait after the switch returns at
                    // once; if none fires, the two waits together block for up to 40 seconds.
                    mre.WaitOne(20000);
                    break;
                case "Twitter":
                    // Twitter: adding the item to favourites counts as a like; the error callback
                    // takes no parameters and leaves the result false.
                    await new TaskFactory().StartNew(() => new TwitterRepository(account.Token, account.TokenSecret).AddToFavourites(delegate(TwTweets t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate
                    {
                        mre.Set();
                    }, id));
                    break;

                case "LinkedIn":
                    // LinkedIn: the success callback sets true whatever bool it receives, unlike
                    // the RALLENIX branch, which uses the server's answer.
                    await new TaskFactory().StartNew(() => new LinkedInRepository(account.Token).AddLike(delegate(bool t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, id, "~"));
                    break;
                case "RALLENIX":
                    // RALLENIX: the result is the server's bool answer, so a success callback
                    // carrying false still reports failure.
                    await new TaskFactory().StartNew(() => new ClientApi(account.Token).LikeToPost(delegate(bool answer)
                    {
                        response = answer;
                        mre.Set();
                    }, async delegate(Exception err)
                    {
                        // A message containing "401" with a non-empty token is treated as an
                        // expired token: tokens are refreshed, the whole method runs again, and
                        // its outcome replaces response before the event is set.
                        if (err.Message.Contains("401") &&
                            !string.IsNullOrEmpty(account.Token))
                        {
                            //refresh
                            Core.Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                            // The retry builds a new ClientApi from account.Token, so it uses
                            // whatever token the refresh left on the account; the outer wait below
                            // is not extended for it, so its result counts only if it arrives
                            // within the outer 20 seconds.
                            response = await LikeToPost(account, id, type, postOwner);
                        }
                        mre.Set();
                    }, id));
                    break;
            }
            // This wait is shared by every branch: up to 20 seconds, then response is returned as
            // it stands. For a network type matching no case the event is never set, so the call
            // takes the full 20 seconds and returns false.
            mre.WaitOne(20000);
            return response;
        }

        /// <summary>
        /// Removes a like with the same branches, timeouts and 401 retry as LikeToPost, except that
        /// the VKontakte client is built from SourceNetworkId instead of TokenSecret.
        /// </summary>
        public static async Task<bool> UnlikePost(Account account, string id, string type = "post", string postOwner = "null")
        {
            var response = false;
            var obj = new object();
            var mre = new ManualResetEvent(false);
            switch (account.NetworkType)
            {
                case "VKontakte":
                    new VKRepository(account.SourceNetworkId, account.Token).DeleteLike(delegate(VKGenericRoot<VKLikes> vkLike)
                    {
                        lock (obj)
                        {
                            response = true;
                            mre.Set();
                        }
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, type, postOwner, id);
                    break;
                //Ждадим ответ и возвращаем результат.
                case "Facebook":
                    await new TaskFactory().StartNew(() => new FacebookRepository(account.Token).Unlike(delegate(FbResponce t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, id));
                    mre.WaitOne(20000);
                    break;
                case "Twitter":
                    // Twitter: removing the item from favourites serves as the unlike.
                    await new TaskFactory().StartNew(() => new TwitterRepository(account.Token, account.TokenSecret).RemoveFromFavourites(delegate(TwTweets t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate
                    {
                        mre.Set();
                    }, id));
                    break;
                case "LinkedIn":
                    await new TaskFactory().StartNew(() => new LinkedInRepository(account.Token).RemoveLike(delegate(bool t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, id, "~"));
                    break;
                case "RALLENIX":
                    await new TaskFactory().StartNew(() => new ClientApi(account.Token).UnLikeToPost(delegate(bool answer)
                    {
                        response = answer;
                        mre.Set();
                    }, async delegate(Exception err)
                    {
                        if (err.Message.Contains("401") &&
                            !string.IsNullOrEmpty(account.Token))
                        {
                            //refresh
                            Core.Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                            response = await UnlikePost(account, id, type, postOwner);
                        }
                        mre.Set();
                    }, id));
                    break;
            }
            mre.WaitOne(20000);
            return response;
        }




        /// <summary>
        /// Likes a comment, handling only VKontakte, Facebook and RALLENIX; Twitter and LinkedIn
        /// accounts wait 20 seconds and get false. Only RALLENIX uses postId and only VKontakte
        /// uses ownerId.
        /// </summary>
        public static async Task<bool> LikeToCommentToPost(Account account, string commentId, string postId = null, string ownerId = null)
        {
            var response = false;
            var obj = new object();
            var mre = new ManualResetEvent(false);
            switch (account.NetworkType)
            {
                case "VKontakte":
                    // The VK object type is fixed to "comment", and a null ownerId falls back to
                    // account.TokenSecret; for example, ownerId null with TokenSecret "42" likes
                    // comment commentId on owner "42".
                    new VKRepository(account.SourceNetworkId, account.Token).AddLike(delegate(VKGenericRoot<VKLikes> vkLike)
                    {
                        lock (obj)
                        {
                            response = true;
                            mre.Set();
                        }
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, "comment", ownerId ?? account.TokenSecret, commentId);
                    break;
                //Ждадим ответ и возвращаем результат.
                case "Facebook":
                    // Facebook likes a comment through the same Like call used for posts, keyed
                    // only by commentId.
                    await new TaskFactory().StartNew(() => new FacebookRepository(account.Token).Like(delegate(FbResponce t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, commentId));
                    mre.WaitOne(20000);
                    break;
                case "RALLENIX":
                    // Sends both commentId and postId; postId stays null when the caller omits it.
                    await new TaskFactory().StartNew(() => new ClientApi(account.Token).LikeToCommentToPost(delegate(bool answer)
                    {
                        response = answer;
                        mre.Set();
                    }, async delegate(Exception err)
                    {
                        if (err.Message.Contains("401") &&
                            !string.IsNullOrEmpty(account.Token))
                        {
                            //refresh
                            Core.Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                            response = await LikeToCommentToPost(account, commentId, postId, ownerId);
                        }
                        mre.Set();
                    }, commentId, postId));
                    break;
            }
            mre.WaitOne(20000);
            return response;
        }

        /// <summary>
        /// Unlike LikeToCommentToPost, the VKontakte branch runs on a pool thread with its own wait
        /// and passes ownerId without a fallback, so a null ownerId reaches DeleteLike as null.
        /// </summary>
        public static async Task<bool> UnlikeCommentToPost(Account account, string commentId, string postId = null, string ownerId = null)
        {
            var response = false;
            var mre = new ManualResetEvent(false);
            switch (account.NetworkType)
            {
                case "VKontakte":
                    await new TaskFactory().StartNew(() => new VKRepository(account.SourceNetworkId, account.Token).DeleteLike(delegate(VKGenericRoot<VKLikes> t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, "comment", ownerId, commentId));
                    // This wait plus the one after the switch can block for up to 40 seconds when
                    // no callback fires; once the event is set the second wait returns at once.
                    mre.WaitOne(20000);
                    break;
                //Ждадим ответ и возвращаем результат.
                case "Facebook":
                    await new TaskFactory().StartNew(() => new FacebookRepository(account.Token).Unlike(delegate(FbResponce t)
                    {
                        response = true;
                        mre.Set();
                    }, delegate(Exception err)
                    {
                        mre.Set();
                    }, commentId));
                    mre.WaitOne(20000);
                    break;
                case "RALLENIX":
                    await new TaskFactory().StartNew(() => new ClientApi(account.Token).UnLikeCommentToPost(delegate(bool answer)
                    {
                        response = answer;
                        mre.Set();
                    }, async delegate(Exception err)
                    {
                        if (err.Message.Contains("401") &&
                            !string.IsNullOrEmpty(account.Token))
                        {
                            //refresh
                            Core.Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                            response = await UnlikeCommentToPost(account, commentId, postId, ownerId);
                        }
                        mre.Set();
                    }, commentId, postId));
                    break;
            }
            mre.WaitOne(20000);
            return response;
        }

        

        /// <summary>
        /// Hands a photo like to a per-network helper; any other network type returns false at once
        /// without waiting. For VKontakte, success means SetLikeVKObject returned a non-null
        /// VKLikes, and that method turns a null ownerId into SourceNetworkId.
        /// </summary>
        public static async Task<bool> LikeToPhoto(Account acc, string photoId, string ownerId = null)
        {
            var res = false;

            switch (acc.NetworkType)
            {
                case "Facebook":
                    res = await LikeToFacebook(acc, photoId);
                break;
                case "RALLENIX":                  
                    res = await LikeToRALLENIXPhoto(acc, photoId);
                break;
                case "VKontakte":
                    res = await SetLikeVKObject(acc, photoId, ownerId, "photo") != null;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Unlike the Facebook branches above, success here also needs t.success to be true. The
        /// Like call and the 20-second wait both run inside the pool task, so awaiting it covers
        /// the whole exchange without blocking the caller's thread.
        /// </summary>
        public static async Task<bool> LikeToFacebook(Account account, string id)
        {
            var result = false;
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var response = await tf.StartNew(() =>
            {
                new FacebookRepository(account.Token).Like(delegate(FbResponce t)
                {
                    if (t.success)
                    {
                        result = true;
                    }

                    mre.Set();
                }, delegate
                {
                    mre.Set();
                }, id);
                mre.WaitOne(20000);
                return result;
            });
            return response;
        }

        /// <summary>
        /// Synchronous counterpart that blocks the calling thread for up to 20 seconds;
        /// UnlikeToPhoto and UnlikeCommentToPhoto call it from inside their pool tasks, and it
        /// likewise returns true only when t.success is set.
        /// </summary>
        public static bool UnlikeToFacebook(Account account, string id)
        {
            var result = false;
            var mre = new ManualResetEvent(false);
            new FacebookRepository(account.Token).Unlike(delegate(FbResponce t)
            {
                if (t.success)
                {
                    result = true;
                }

                mre.Set();
            }, delegate
            {
                mre.Set();
            }, id);
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// Passes the account's SourceNetworkId along with the photo id, and returns the server's
        /// bool answer.
        /// </summary>
        public static async Task<bool> LikeToRALLENIXPhoto(Account account, string photoId)
        {
            var result = false;
            var mre = new ManualResetEvent(false);
            var response = await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).LikeToPhoto(delegate(bool success)
                {
                    result = success;
                    mre.Set();
                }, async delegate(Exception err)
                {
                    // On a 401 with a token present, refreshes the tokens and recurses; the
                    // recursion starts its own pool task and 20-second wait, while this task's
                    // wait keeps its original 20-second limit.
                    if (err.Message.Contains("401") &&
                        !String.IsNullOrEmpty(account.Token))
                    {
                        //refresh
                        Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                        result = await LikeToRALLENIXPhoto(account, photoId);
                    }
                    mre.Set();
                }, photoId, account.SourceNetworkId);
                mre.WaitOne(20000);
                return result;
            });
            return response;
        }

        /// <summary>
        /// Runs synchronous helpers inside one pool task so the caller can await them; other
        /// network types return false.
        /// </summary>
        public static async Task<bool> UnlikeToPhoto(Account acc, string photoId, string ownerId = null)
        {
            var result = false;

            var response = await new TaskFactory().StartNew(() =>
            {
                var mre = new ManualResetEvent(false);
                switch (acc.NetworkType)
                {
                    case "Facebook":
                        result = UnlikeToFacebook(acc, photoId);
                        break;
                    case "RALLENIX":
                        result = UnlikeToRALLENIXPhoto(acc, photoId);
                        break;
                    case "VKontakte":
                        // Blocks this pool task on .Result of DeleteLikeVKObject, which in turn
                        // waits on its own pool task for up to 20 seconds.
                        result = DeleteLikeVKObject(acc, photoId, ownerId, "photo").Result != null;
                        break;
                }

                return result;
            });
            return response;
        }

        /// <summary>
        /// Blocking version with the same 401 handling. The retry runs synchronously inside the
        /// error callback, so the event is set only after the retry has returned or used up its own
        /// 20 seconds.
        /// </summary>
        public static bool UnlikeToRALLENIXPhoto(Account account, string photoId)
        {
            var result = false;
            var mre = new ManualResetEvent(false);
            new ClientApi(account.Token).UnlikeToPhoto(delegate(bool success)
            {
                result = success;
                mre.Set();
            }, delegate(Exception err)
            {
                if (err.Message.Contains("401") &&
                    !String.IsNullOrEmpty(account.Token))
                {
                    //refresh
                    Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                    result = UnlikeToRALLENIXPhoto(account, photoId);
                }
                mre.Set();
            }, photoId, account.SourceNetworkId);
            mre.WaitOne(20000);
            return result;
        }

        //Likes to Comments
        public static async Task<bool> LikeCommentToPhoto(Account acc, string photoId,
         string commentId, string ownerId)
        {
            // Handles only RALLENIX and VKontakte; the Facebook case is empty, so Facebook and any
            // other network return false.
            var res = false;

            var tf = new TaskFactory();

            switch (acc.NetworkType)
            {
                case "RALLENIX":
                    res = await LikeCommentToRALLENIXPhoto(acc, photoId, commentId);
                    break;
                case "VKontakte":
                    // For VKontakte the comment itself is the liked object, of type
                    // "photo_comment"; a null ownerId becomes SourceNetworkId inside
                    // SetLikeVKObject.
                    var vkLikes = await SetLikeVKObject(acc, commentId, ownerId, "photo_comment");
                    res = vkLikes != null;
                    break;
                case "Facebook":

                    break;
            }

            return res;
        }

        /// <summary>
        /// Sends photoId and commentId to the server, with the same pool-task wait and 401 retry as
        /// LikeToRALLENIXPhoto.
        /// </summary>
        public static async Task<bool> LikeCommentToRALLENIXPhoto(Account account, string photoId, string commentId)
        {
            var result = false;
            var mre = new ManualResetEvent(false);
            var response = await new TaskFactory().StartNew(() =>
            {
                new ClientApi(account.Token).LikeCommentToPhoto(delegate(bool success)
                {
                    result = success;
                    mre.Set();
                }, async delegate(Exception err)
                {
                    if (err.Message.Contains("401") &&
                        !String.IsNullOrEmpty(account.Token))
                    {
                        //refresh
                        Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                        result = await LikeCommentToRALLENIXPhoto(account, photoId, commentId);
                    }
                    mre.Set();
                }, photoId, commentId);
                mre.WaitOne(20000);
                return result;
            });
            return response;
        }

        public static async Task<bool> UnlikeCommentToPhoto(Account acc, string photoId,
         string commentId, string ownerId = null)
        {
            // Runs the blocking helpers inside one pool task; other network types return false.
            var result = false;

            var response = await new TaskFactory().StartNew(() =>
            {
                switch (acc.NetworkType)
                {
                    case "Facebook":
                        // Facebook comments are unliked through UnlikeToFacebook, keyed by
                        // commentId alone; photoId is not used here.
                        result = UnlikeToFacebook(acc, commentId);
                        break;
                    case "RALLENIX":
                        result = UnlikeCommentToRALLENIXPhoto(acc, photoId, commentId);
                        break;
                    case "VKontakte":
                        // A null ownerId falls back to SourceNetworkId; for example, ownerId null
                        // with SourceNetworkId "7" deletes the like on comment commentId owned by
                        // "7".
                        result = DeleteLikeVKObject(acc, commentId, ownerId ?? acc.SourceNetworkId, "photo_comment").Result != null;
                        break;
                }

                return result;
            });
            return response;
        }

        /// <summary>
        /// Blocking counterpart of LikeCommentToRALLENIXPhoto, which retries synchronously after a
        /// token refresh on a 401.
        /// </summary>
        public static bool UnlikeCommentToRALLENIXPhoto(Account account, string photoId, string commentId)
        {
            var result = false;
            var mre = new ManualResetEvent(false);
            new ClientApi(account.Token).UnlikeCommentToPhoto(delegate(bool success)
            {
                result = success;
                mre.Set();
            }, delegate(Exception err)
            {
                if (err.Message.Contains("401") &&
                    !String.IsNullOrEmpty(account.Token))
                {
                    //refresh
                    Reciever.SocialNetworkData.GetPage.RefreshTokens(account);

                    result = UnlikeCommentToRALLENIXPhoto(account, photoId, commentId);
                }
                mre.Set();
            }, photoId, commentId);
            mre.WaitOne(20000);
            return result;
        }

        public static async Task<VKLikes> SetLikeVKObject(Account account, string objectId,
         string ownerId = null, string objectType = null)
        {
            // Returns the VKLikes payload from the VK response, or null when the error callback
            // fires or 20 seconds pass; callers turn this into true or false with a null check.
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            VKLikes response = null;
            var result = await tf.StartNew(() =>
            {
                // The client is built from SourceNetworkId and Token, and a null ownerId means the
                // account's own SourceNetworkId.
                new VKRepository(account.SourceNetworkId, account.Token).AddLike(
                    delegate(VKGenericRoot<VKLikes> resp)
                    {
                        // The payload is taken as is; a success callback carrying a null payload
                        // also ends in null, which callers report as failure.
                        response = resp.response;
                        mre.Set();
                    }, delegate
                    {
                        mre.Set();
                    }, objectType, ownerId ?? account.SourceNetworkId, objectId);
                mre.WaitOne(20000);
                return response;
            });
            return result;
        }

        public static async Task<VKLikes> DeleteLikeVKObject(Account account, string objectId, string ownerId = null,
         string objectType = null)
        {
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            VKLikes response = null;
            // Resolving the owner before starting the task matches the inline ?? in
            // SetLikeVKObject: a null ownerId becomes the account's SourceNetworkId.
            if (ownerId == null)
            {
                ownerId = account.SourceNetworkId;
            }
            var result = await tf.StartNew(() =>
            {
                new VKRepository(account.SourceNetworkId, account.Token).DeleteLike(
                    delegate(VKGenericRoot<VKLikes> resp)
                    {
                        response = resp.response;
                        mre.Set();
                    }, delegate
                    {
                        mre.Set();
                    }, objectType, ownerId, objectId);
                // Blocks the pool thread, not the caller, for up to 20 seconds; a timeout returns
                // null, the same as an error.
                mre.WaitOne(20000);
                return response;
            });
            return result;
        }
    }
}
