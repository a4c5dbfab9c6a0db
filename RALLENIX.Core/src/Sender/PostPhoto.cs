/*
 * Routes photo actions to a per-network client chosen by the `Account.NetworkType` string
 * ("RALLENIX", "Facebook" or "VKontakte"). These actions are avatar upload, photo comments, photo
 * deletion, profile-picture changes and description edits. Almost every operation makes the same
 * blocking bridge around a callback-style client call. It captures a result local, passes success
 * and error callbacks that write that local and signal a `ManualResetEvent`, then waits up to 20
 * seconds and returns whatever the local holds. Errors and timeouts therefore come back as
 * defaults (false, an empty id, a blank `GeneralComment`) rather than exceptions. For the RALLENIX
 * `ClientApi`, an error whose message contains "401" while a token is present triggers
 * `GetPage.RefreshTokens` and then a retry. Network types that match no case also fall through to
 * those defaults.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;

namespace RALLENIX.Core.Sender
{
    public static class PostPhoto
    {
        /// <summary>
        /// Only VKontakte accounts get a repository, built from `TokenSecret` and `Token`. Every
        /// other network type yields null, which makes `UploadProfileAvatar` skip the upload and
        /// return its initial failure response.
        /// </summary>
        private static IRepository GetRepository(Account account)
        {
            if (account.NetworkType == "VKontakte")
            {
                return new VKRepository(account.TokenSecret, account.Token);
            }
            return null;
        }
        /// <summary>
        /// The response starts as `IsSuccess` false. The success callback flips both `IsSuccess`
        /// and `Result` to true, and the error callback copies only the error message. If neither
        /// callback fires within 20 seconds, the caller gets `IsSuccess` false with no message. A
        /// null `owner_id` falls back to the account's `SourceNetworkId`.
        /// </summary>
        public static async Task<RequestResponse<bool>> UploadProfileAvatar(Account acc, string fileName, byte[] photoArray,string owner_id,bool isGroup) {
            TaskFactory f = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            IRepository repository = GetRepository(acc);
            RequestResponse < bool > res = new RequestResponse<bool>()
            {
                IsSuccess= false
            };
            // Without a repository the upload is never attempted and the untouched failure
            // response is returned.
            if (repository!= null) {
              return  await f.StartNew(() => {

                repository?.UploadProfilePhotoFromFile(result => {
                    res.IsSuccess = true;
                    res.Result = true;
                    mre.Set();
                }, err => {
                    res.ErrorMessage = err.Message;
                    mre.Set();
                }, fileName, photoArray,owner_id??acc.SourceNetworkId,isGroup);
                // The boolean from `WaitOne` is ignored, so a timeout and a completed call are
                // told apart only by what the callbacks wrote into `res`.
                mre.WaitOne(20000);
                return res;
            });
            }
            return res;

        }

        /// <summary>
        /// Text is encoded differently per network. Facebook gets full percent-encoding via
        /// `Uri.EscapeDataString`. VKontakte only has '#' replaced, so "nice #pic" becomes "nice
        /// %23pic". RALLENIX receives the raw text. The RALLENIX path returns the client's whole
        /// comment object, while Facebook and VKontakte only fill `_id` on a fresh
        /// `GeneralComment`. Any other network type returns an empty comment.
        /// </summary>
        public static async Task<GeneralComment> SendCommentToPhoto(Account acc, string photoId, string text,PageInfo myPageInfo, string ownerId) {
            ManualResetEvent mre = new ManualResetEvent(false);
            TaskFactory f = new TaskFactory();

            var comment = new GeneralComment();

            switch (acc.NetworkType){
                case "RALLENIX":
                    comment= await SendCommentToPhotoRallenix(acc,myPageInfo, photoId, text);
                    break;
                case "Facebook":
                    comment._id= await SendCommentToPhotoFb(acc, photoId, Uri.EscapeDataString(text));
                    break;
                case "VKontakte":
                    comment._id= await SendCommentToPhotoVk(acc, photoId, text.Replace("#", "%23"),ownerId);
                    break;
            }
            return comment;
        }

        /// <summary>
        /// A null `ownerId` falls back to the account's `TokenSecret` as the owner. The comment id
        /// is the success payload's `response` rendered with `ToString`. It stays an empty string
        /// on error or after the 20-second timeout.
        /// </summary>
        private static async Task<string> SendCommentToPhotoVk(Account acc, string photoId, string text,string ownerId) {

            TaskFactory f = new TaskFactory();
            string commentId=string.Empty;
            ManualResetEvent mre = new ManualResetEvent(false);

            var result= await f.StartNew(() => {
                (new VKRepository(acc.SourceNetworkId,acc.Token)).PutPhotoComments(t => {
                        var res = t.response;
                       commentId = t.response.ToString();
                        mre.Set();
                    }, err => {
                        mre.Set();
                    },ownerId??acc.TokenSecret, photoId, text);
                mre.WaitOne(20000);
                return commentId;
            });
            return result;
        }

        /// <summary>
        /// The id is taken only when the callback delivers a non-null comment. The try/catch
        /// guarantees the event is still signalled if reading the id throws, so the wait is not
        /// held for the full 20 seconds. Errors just signal and leave an empty id.
        /// </summary>
        public static async Task<string> SendCommentToPhotoFb(Account acc, string photoId, string commentText)
        {
            TaskFactory f = new TaskFactory();
            string commentId = string.Empty;
            ManualResetEvent mre = new ManualResetEvent(false);
            var result= await f.StartNew(() => {
                (new FacebookRepository(acc.Token)).SendComment(newComment => {
                    try {
                        if (newComment != null) {
                            commentId = newComment.id;
                        }
                        mre.Set();
                    }
                    catch (Exception) {
                        mre.Set();
                    }
                }, errorCallback => mre.Set(), photoId, commentText);
                mre.WaitOne(20000);
                return commentId;
                
            });
            return result;
        }

        /// <summary>
        /// On a "401" error with a non-empty token, tokens are refreshed and the send is retried
        /// with a new `ClientApi` built from `acc.Token` read after the refresh. The retry's error
        /// handler only signals, so at most one retry happens. Both attempts share the original
        /// 20-second wait. On failure or timeout the caller receives the blank comment created up
        /// front.
        /// </summary>
        public static async Task<GeneralComment> SendCommentToPhotoRallenix(Account acc, PageInfo myPageInfo, string photoId, string text) {
            ManualResetEvent mre = new ManualResetEvent(false);
            TaskFactory f = new TaskFactory();

            var comment = new GeneralComment();
            var result= await f.StartNew(() => {
                var cl = new ClientApi(acc.Token);
                cl.SendCommentToPhoto(
                    cr => {
                        comment = cr;
                        mre.Set();
                    }, async err => {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(acc.Token)) {

                            GetPage.RefreshTokens(acc);
                            new ClientApi(acc.Token).SendCommentToPhoto(cr2 => { comment = cr2; mre.Set(); }, err2 => mre.Set(), myPageInfo, photoId, text);
                            return;
                        }
                        mre.Set();
                    }, 
                myPageInfo, photoId, text);
                mre.WaitOne(20000);
                return comment;
            });
            return result;
        }
        /// <summary>
        /// Runs the blocking per-network helpers inside a started task so the awaiting caller is
        /// not blocked. Facebook deletion uses only the comment id, and `ownerId` matters only for
        /// VKontakte. Unknown network types return false.
        /// </summary>
        public static async Task<bool> DeleteCommentToPhoto(Account acc, string photoId, string commentId,string ownerId = null) {
            ManualResetEvent mre = new ManualResetEvent(false);
            TaskFactory f = new TaskFactory();
            var result = false;

            result = await f.StartNew(() => {
                switch (acc.NetworkType) {
                    case "RALLENIX":
                        result = DeleteCommentToPhotoRallenix(acc, photoId, commentId);
                        break;
                    case "Facebook":
                        result = DeleteCommentToPhotoFb(acc, commentId);
                        break;
                    case "VKontakte":
                        result= DeleteCommentToPhotoVk(acc, commentId,ownerId);
                        break;

                }
                return result;
            });
            return result;
        }

        /// <summary>
        /// Blocks the calling thread for up to 20 seconds. After a "401" refresh the single retry
        /// signals the same event, so it must finish within what remains of the original 20-second
        /// window.
        /// </summary>
        public static bool DeleteCommentToPhotoRallenix(Account acc, string photoId, string commentId) {
            ManualResetEvent mre = new ManualResetEvent(false);
            var result = false;
            var cl = new ClientApi(acc.Token);
            cl.DeleteCommentToPhoto(success => {
                    result = success;
                    mre.Set();
            }, err => {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(acc.Token)) {
                        GetPage.RefreshTokens(acc);
                        new ClientApi(acc.Token).DeleteCommentToPhoto(success2 => { result = success2; mre.Set(); }, err2 => mre.Set(), photoId, commentId);
                        return;
                    }
                    mre.Set();
                }, photoId, commentId);
            mre.WaitOne(20000);

            return result;
        }



        /// <summary>
        /// Reports true only when the removal callback's `success` flag is set. Errors and timeouts
        /// leave false.
        /// </summary>
        public static bool DeleteCommentToPhotoFb(Account account,string commentId) {
            var result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            var repo = new FacebookRepository(account.Token);
            repo.RemoveComment(t => {
                if (t.success) {
                    result = true;
                }
                mre.Set();
            }, err => mre.Set(),commentId);
            mre.WaitOne(20000);
            return result;
        }
        /// <summary>
        /// Any success callback counts as deletion regardless of the payload's content. A null
        /// `ownerId` falls back to `TokenSecret`, and the repository is built from
        /// `SourceNetworkId` and `Token`.
        /// </summary>
        public static bool DeleteCommentToPhotoVk(Account account, string commentId,string ownerId) {
            var result = false;
            var mre = new ManualResetEvent(false);
            var repo = new VKRepository(account.SourceNetworkId, account.Token);
            repo.DeleteComment(t => {
                var res = t.response;
                result = true;
                mre.Set();
            }, err => mre.Set(),ownerId??account.TokenSecret,commentId);
            mre.WaitOne(20000);
            return result;
        }

        /// <summary>
        /// On "401" the method refreshes tokens and awaits a full recursive call, which starts its
        /// own task and 20-second wait. If that call also hits "401", it refreshes and recurses
        /// again. The outer wait may expire first and return false while the inner call is still
        /// running.
        /// </summary>
        public static async Task<bool> ChangeProfilePicture(Account account, string photoId, string albumId, bool isProfilePic, string picture) {
            ManualResetEvent mre = new ManualResetEvent(false);
            var f = new TaskFactory();
            var result = false;

            var res = await f.StartNew(() => {
                var cl = new ClientApi(account.Token);
                cl.ChangeProfilePicture(success => {
                    result = success;
                    mre.Set();
                }, async err => {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token)) {
                        GetPage.RefreshTokens(account);
                        result = await PostPhoto.ChangeProfilePicture(account, photoId, albumId, isProfilePic, picture);
                    }
                    mre.Set();
                }, account.SourceNetworkId, photoId, albumId, isProfilePic, picture);

                mre.WaitOne(20000);
                return result;
            });
            return res;
        }
        /// <summary>
        /// RALLENIX uses `pageId`, defaulting to the account's `SourceNetworkId`. VKontakte passes
        /// `pageId` through as a community id that may be null. Facebook ignores both `albumId` and
        /// `pageId`. Unmatched types return false.
        /// </summary>
        public static async Task<bool> DeletePhoto(Account currentAccount, string albumId, string photoId, string pageId = null) {
            var res = false;

            switch (currentAccount.NetworkType) {
                case "RALLENIX":
                    res =await DeleteRALLENIXPhoto(currentAccount, pageId ?? currentAccount.SourceNetworkId, albumId, photoId);
                    break;
                case "VKontakte":
                    res = await DeleteVKPhoto(currentAccount, photoId,pageId);
                    break;
                case "Facebook":

                    res = await DeleteFBPhoto(currentAccount, photoId);
                    break;
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Same bridge as `ChangeProfilePicture`. A "401" leads to a token refresh and a recursive
        /// call whose result replaces this attempt's false.
        /// </summary>
        public static async Task<bool> DeleteRALLENIXPhoto(Account account, string pageId, string albumId, string photoId) {
            var result = false;
            var mre = new ManualResetEvent(false);
            var f = new TaskFactory();
            var res = await f.StartNew(() => {
                var cl = new ClientApi(account.Token);
                cl.DeletePhoto(
                success => {
                    result = success;
                    mre.Set();
                }, async err => {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token)) {
                        GetPage.RefreshTokens(account);
                        result = await PostPhoto.DeleteRALLENIXPhoto(account, pageId, albumId, photoId);
                    }
                    mre.Set();
                }, pageId, albumId, photoId);
                mre.WaitOne(20000);
                return result;
            });
            return res;
        }
        /// <summary>
        /// The method contains no await, so it runs entirely on the calling thread and blocks up to
        /// 20 seconds before returning an already-finished task. Any non-null success payload
        /// counts as deleted.
        /// </summary>
        public static async Task<bool> DeleteFBPhoto(Account fbAccount, string photoId) {
            var result = false;
            var mre = new ManualResetEvent(false);
            var fbRepo = new FacebookRepository(fbAccount.Token);
            fbRepo.DeleteFBPhoto(success => {
                    if (success != null) {
                        result = true;
                    }
                    mre.Set();
            }, error => {
                    result = false;
                    mre.Set();
                }, photoId);
            mre.WaitOne(20000);
            return result;
        }
        /// <summary>
        /// Success requires the response to be exactly the string "1", so any other payload, such
        /// as "0", leaves false. The repository is built from `TokenSecret` and `Token`, and
        /// `communityId` may be null.
        /// </summary>
        public static async Task<bool> DeleteVKPhoto(Account vkAccount, string photoId,string communityId=null) {
            var result = false;
            var mre = new ManualResetEvent(false);
            var vkRepo = new VKRepository(vkAccount.TokenSecret, vkAccount.Token);
            vkRepo.DeleteVKPhoto(success => {
                    if (success != null && success.response == "1") {
                        result = true;
                    }
                    mre.Set();
                }, error => {
                    if (error.Data.Contains("error_code")) {
                        result = false;
                    }
                    mre.Set();
                },photoId,communityId);
            mre.WaitOne(20000);
            return result;
        }
        /// <summary>
        /// The client reports the outcome as a string, and only an exact, case-sensitive "True"
        /// counts as success, so "true" yields false. A "401" triggers a refresh and a recursive
        /// call, as in the other RALLENIX operations.
        /// </summary>
        public static async Task<bool> SetPhotoAsRALLENIXProfilePicture(Account account, string src) {
            var f = new TaskFactory();
            var setPhotoAsCoverResult = false;
            var mre = new ManualResetEvent(false);
            var setPhotoAsCoverResponse = await f.StartNew(() => {
            var setPhotoAsCoverCallback = new ClientApi(account.Token);
                setPhotoAsCoverCallback.SetPhotoAsRallenixProfilePicture(success => {
                        if (success == "True") {
                            setPhotoAsCoverResult = true;
                        }
                        mre.Set();
                }, async err => {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token)) {
                            GetPage.RefreshTokens(account);
                            setPhotoAsCoverResult = await PostPhoto.SetPhotoAsRALLENIXProfilePicture(account, src);
                        }
                        mre.Set();
                    }, account.SourceNetworkId, src);
                mre.WaitOne(20000);
                return setPhotoAsCoverResult;
            });
            return setPhotoAsCoverResponse;
        }

        /// <summary>
        /// Mirrors `SetPhotoAsRALLENIXProfilePicture`: only the string "True" is success, and a
        /// "401" refreshes tokens and recurses.
        /// </summary>
        public static async Task<bool> DeleteRALLENIXProfilePicture(Account account, string src) {
            var f = new TaskFactory();
            var deleteRALLENIXProfilePhotoResult = false;
            var mre = new ManualResetEvent(false);
            var deleteRALLENIXProfilePhotoResponse = await f.StartNew(() => {
                var cl = new ClientApi(account.Token);
                cl.DeleteRallenixProfilePicture(success => {
                     if (success == "True") {
                            deleteRALLENIXProfilePhotoResult = true;
                        }
                        mre.Set();
                }, async err => {
                        if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token)) {
                            GetPage.RefreshTokens(account);
                            deleteRALLENIXProfilePhotoResult = await PostPhoto.DeleteRALLENIXProfilePicture(account, src);
                        }
                        mre.Set();
                    }, account.SourceNetworkId, src);
                mre.WaitOne(20000);
               return deleteRALLENIXProfilePhotoResult;
            });
            return deleteRALLENIXProfilePhotoResponse;
        }

        /// <summary>
        /// Only one branch runs per call, so the single event and result local are enough. RALLENIX
        /// requires the string "True" and retries after "401" through recursion. VKontakte treats
        /// any success callback as true and passes the account's `SourceNetworkId` as the photo
        /// owner. Other types, Facebook included, skip any wait and return false at once.
        /// </summary>
        public static async Task<bool> UpdateImageDescription(Account account, string photoId, string desc) {
            var f = new TaskFactory();
            var UpdateImageDescriptionResult = false;
            var mre = new ManualResetEvent(false);

            var UpdateImageDescriptionResponse = await f.StartNew(() => {
                switch (account.NetworkType) {
                    case "RALLENIX":
                        var cl = new ClientApi(account.Token);
                        cl.UpdateImageDescription(success => {
                            if (success == "True") {
                                UpdateImageDescriptionResult = true;
                            }
                            mre.Set();
                        }, async err => {
                            if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token)) {
                                GetPage.RefreshTokens(account);
                                UpdateImageDescriptionResult = await PostPhoto.UpdateImageDescription(account, photoId, desc);
                            }
                            mre.Set();
                        }, photoId, desc);
                        mre.WaitOne(20000);
                        break;
                    case "VKontakte":
                        var vkRepo = new VKRepository(account.SourceNetworkId, account.Token);
                        vkRepo.PutPhotoDescription(t => {
                            UpdateImageDescriptionResult = true;
                            mre.Set();
                        }, err => {
                            mre.Set();
                        }, account.SourceNetworkId, photoId, desc);
                        mre.WaitOne(20000);
                        break;
                }
                return UpdateImageDescriptionResult;
            });
            return UpdateImageDescriptionResponse;
        }
    }
}
