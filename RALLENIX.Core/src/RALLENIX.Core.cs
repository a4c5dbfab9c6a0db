/*
 * Posts, deletes and edits comments on VKontakte, Facebook, Twitter and RALLENIX posts, choosing a
 * network-specific repository or client from the account's NetworkType string. Each operation runs
 * its callback-based network call on a thread-pool task. That task blocks on a ManualResetEvent
 * for at most 20 seconds, until the success or error callback signals it. Callbacks write into a
 * variable captured from the enclosing method, and that variable is what the caller gets back, so
 * a timeout or error leaves its default of null or false. For RALLENIX, a 401 error with a
 * non-empty token triggers a token refresh and a repeated call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RALLENIX.Core;
using RALLENIX.Core.Client;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Reciever;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.RALLENIX;
using System;
using System.Linq;
using System.Threading.Tasks;
using RALLENIX.DTO.Model.Facebook;
using System.Threading;


namespace RALLENIX.Core
{
    /// <summary>
    /// Every member is static, and each call creates its own wait handle, so concurrent calls never
    /// share a signal.
    /// </summary>
    public class PostComment
    {
        /// <summary>
        /// Adds a comment to a post.
        /// </summary>
        public static async Task<GeneralComment> AddComment(Account account, string wallMessageId, string text, PageInfo myPageInfo,string userNameTwitter, string ownerId = null,PageTagChange ch=null,string SendByGroup = null)
        {
            // Stays null when the network is not matched, when the callback reports an error, or
            // when no callback arrives within 20 seconds; userNameTwitter is read only in the
            // Twitter branch.
            GeneralComment response = null;
            // One event serves the whole call; it starts unsignalled, so WaitOne blocks until a
            // callback calls Set or the timeout passes.
            ManualResetEvent mre = new ManualResetEvent(false);

            // Matching is exact and case-sensitive; any other value falls to default and returns
            // null.
            switch (account.NetworkType)
            {
                case "VKontakte":
                    {
                        // StartNew moves the blocking wait onto a pool thread, so the await yields
                        // instead of blocking the caller; the task's result is the same captured
                        // response.
                        response = await Task<GeneralComment>.Factory.StartNew(() =>
                        {
                            new VKRepository(account.SourceNetworkId, account.Token).AddComment(
                                    (VKGenericRoot<VKComment> vkComment) =>
                                    {
                                        try
                                        {
                                            // If the mapper throws, or returns null so that the
                                            // NetworkType assignment throws, the catch still
                                            // signals and response stays null.
                                            response = VKontakteMapper.MapToGeneralComment(vkComment.response, myPageInfo);
                                            response.NetworkType = "VKontakte";
                                            mre.Set();
                                        }
                                        catch (Exception)
                                        {
                                            mre.Set();
                                        }
                                    },
                                    (Exception err) =>
                                    {
                                        mre.Set();
                                    },
                                    ownerId: ownerId,
                                    postId: wallMessageId,
                                    text: text,
                                    FromGroup:SendByGroup);
                            // Returns after 20000 ms even with no callback, so a timed-out call
                            // yields whatever response holds at that moment.
                            mre.WaitOne(20000);
                            return response;
                        });
                        return response;
                    }
                case "Facebook":
                    {
                        response = await Task<GeneralComment>.Factory.StartNew(() =>
                        {
                            new FacebookRepository(account.Token).SendComment(
                                (FbComment result) =>
                                {
                                    response = FacebookMapper.MapToComment(result);
                                    response.NetworkType = "Facebook";
                                    mre.Set();
                                },
                                (Exception err) =>
                                {
                                    mre.Set();
                                },
                                wallMessageId,
                                Uri.EscapeDataString(text));
                            mre.WaitOne(20000);
                            return response;
                        });
                        return response;
                    }
                case "Twitter":
                    {
                        response = await Task<GeneralComment>.Factory.StartNew(() =>
                        {
                            new TwitterRepository(account.Token, account.TokenSecret).ReplyToTweet(
                                (TwTweets t) =>
                                {
                                    // Success yields a fresh GeneralComment with only NetworkType
                                    // set, so callers can test for non-null but receive no comment
                                    // data.
                                    response = new GeneralComment();
                                    response.NetworkType = "Twitter";
                                    mre.Set();
                                },
                                (Exception err) =>
                                {
                                    mre.Set();
                                },
                                tweetId: wallMessageId, comment: text, user:userNameTwitter);
                            mre.WaitOne(20000);
                            return response;
                        });
                        return response;
                    }
                case "RALLENIX":
                    {
                        response = await Task<GeneralComment>.Factory.StartNew(() =>
                        {
                            // Runs at most two attempts, and loops only when the error callback
                            // set retry. Example: a 401 on attempt 1 sets retry, and 1 < 2 loops;
                            // a 401 on attempt 2 sets retry again, but 2 < 2 is false, so the loop
                            // ends with response still null.
                            var retry = false;
                            var attempt = 0;
                            do
                            {
                                attempt++;
                                retry = false;
                                // The event may still be signalled from the previous attempt;
                                // without this Reset the second WaitOne would return at once,
                                // before the new call answers.
                                mre.Reset();
                                // A new client per attempt reads account.Token as it stands after
                                // any refresh made by the previous attempt.
                                var api = new ClientApi(account.Token);
                                api.SendCommentToPost(
                                    (GeneralComment answer) =>
                                    {
                                        // A null answer still signals the wait but leaves response
                                        // unchanged, so the caller gets null.
                                        if (answer != null)
                                        {
                                            response = answer;
                                            response.NetworkType = "RALLENIX";
                                        }
                                        mre.Set();
                                    },
                                    (Exception err) =>
                                    {
                                        // Only errors whose message text contains 401, and only
                                        // when a token exists, cause a refresh and retry; any
                                        // other error ends the loop with response as it is.
                                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                                        {
                                            Reciever.SocialNetworkData.GetPage.RefreshTokens(account);
                                            retry = true;
                                        }
                                        mre.Set();
                                    }, wallMessageId, text, myPageInfo);

                                mre.WaitOne(20000);
                            } while (retry && attempt < 2);
                            return response;
                        });
                        return response;
                    }
                default:
                    break;
            }
            return response;
        }

        /// <summary>
        /// Deletes a comment from a post.
        /// </summary>
        public static async Task<bool> DeleteComment(Account account, string commentId,string postId, string ownerId = null)
        {
            // Returns true only when a success callback arrives in time; Twitter and unknown
            // networks have no case here and return false.
            var response = false;
            var mre = new ManualResetEvent(false);
            switch (account.NetworkType)
            {
                case "VKontakte":
                    {
                        await Task.Factory.StartNew(() =>
                        {
                            new VKRepository(account.SourceNetworkId, account.Token).DeleteWallComment(
                                    (VKGenericRoot<int> t) =>
                                    {
                                        // Any VK response counts as success; the integer payload
                                        // is not inspected.
                                        response = true;
                                        mre.Set();
                                    },
                                    (Exception err) =>
                                    {
                                        mre.Set();
                                    }, owner_id: ownerId, comment_id: commentId);
                            mre.WaitOne(20000);
                        });
                        break;
                    }
                case "Facebook":
                    {
                        await Task.Factory.StartNew(() =>
                        {
                            new FacebookRepository(account.Token).RemoveComment(
                                (FbResponce t) =>
                                {
                                    response = true;
                                    mre.Set();
                                },
                                (Exception err) =>
                                {
                                    mre.Set();
                                }, commentId);
                            mre.WaitOne(20000);
                        });
                        break;
                    }
                case "RALLENIX":
                    {
                        // Same two-attempt 401 retry as in AddComment; the task's bool result is
                        // discarded and the method returns the captured response instead.
                        await Task<bool>.Factory.StartNew(() =>
                        {
                            var retry = false;
                            var attempt = 0;
                            do
                            {
                                attempt++;
                                retry = false;
                                mre.Reset();
                                var api = new ClientApi(account.Token);
                                api.DeleteCommentFromPost(
                                    (bool answer) =>
                                    {
                                            // Unlike the VK and Facebook branches, the server's
                                            // bool is passed through, so a false answer means
                                            // failure even though the call completed.
                                            response = answer;
                                            mre.Set();
                                    },
                                     (Exception err) =>
                                    {
                                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                                        {
                                            Reciever.SocialNetworkData.GetPage.RefreshTokens(account);
                                            retry = true;
                                        }
                                        mre.Set();
                                    }, commentId, postId);
                                mre.WaitOne(20000);
                            } while (retry && attempt < 2);
                            return response;
                        });
                        break;
                    }
            }
            return response;
        }

        /// <summary>
        /// Edits a comment on a post.
        /// </summary>
        public static async Task<bool> EditComment(Account account, string text, string commentId, string postId, string ownerId = null)
        {
            // Returns true only when a success callback arrives within 20 seconds; networks
            // without a case return false.
            var response = false;
            var mre = new ManualResetEvent(false);
            switch (account.NetworkType)
            {
                case "VKontakte":
                    {
                        await Task.Factory.StartNew(() =>
                        {
                            new VKRepository(account.SourceNetworkId, account.Token).EditWallComment(
                                    (VKGenericRoot<string> t) =>
                                    {
                                        // Any VK response counts as success; the string payload is
                                        // not inspected.
                                        response = true;
                                        mre.Set();
                                    },
                                    (Exception err) =>
                                    {
                                        mre.Set();
                                    }, ownerId: ownerId, commentId: commentId,text : text);
                            // Returns after 20000 ms even if no callback came, leaving response
                            // false.
                            mre.WaitOne(20000);
                        });
                        break;
                    }
                case "Facebook":
                    {
                        await Task.Factory.StartNew(() =>
                        {
                        });
                        break;
                    }
                case "RALLENIX":
                    {
                        await Task<bool>.Factory.StartNew(() =>
                        {
                            // There is no attempt counter here; on a 401 the error handler calls
                            // EditComment again.
                            var api = new ClientApi(account.Token);
                            api.EditCommentFromPost(
                                (bool answer) =>
                                {
                                    response = answer;
                                    mre.Set();
                                },
                                 async (Exception err) =>
                                {
                                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                                    {
                                        Reciever.SocialNetworkData.GetPage.RefreshTokens(account);
                                        response = await PostComment.EditComment(account, text, commentId, postId, ownerId);
                                    }
                                    mre.Set();
                                }, text, commentId, postId);
                            mre.WaitOne(20000);
                            return response;
                        });
                        break;
                    }
            }
            return response;
        }
    }
}
