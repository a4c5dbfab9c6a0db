/*
 * Reposts an existing post from the given account, picking the network by the account's
 * NetworkType and returning true only when that network's call reports success. The VKontakte and
 * Facebook repositories answer through callbacks, so each wrapper runs the call on a task and
 * blocks on a ManualResetEvent for up to 20 seconds, with the success callback setting a captured
 * flag. Twitter either retweets or posts a quote carrying a status link, and RALLENIX posts a wall
 * message tied to the original post id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;

namespace RALLENIX.Core.Sender {
    public class Repost {
        private static async Task<bool> AddRepostVk(string postId, DTO.Mongo.Account account, string message,
            string postOwnerId) {
            var run = new TaskFactory();
            var response = false;
            // The event turns the callback API into a blocking wait. The error callback releases
            // it without setting response, so failures return false.
            var mre = new ManualResetEvent(false);
            return await run.StartNew(() => {
                VKRepository _repository = new VKRepository(account.SourceNetworkId, account.Token);
                _repository.Repost(new RequestCallback<VKGenericRoot<VKRepost>>(vkComment => {
                    response = true;
                    mre.Set();
                }), new ErrorCallback(err => { mre.Set(); }), "wall" + postOwnerId + "_" + postId,
                    message, "");
                // If neither callback fires within 20000 ms, the wait times out and the
                // still-false flag is returned, even if success arrives later.
                mre.WaitOne(20000);
                return response;
            });
        }

        private static async Task<bool> AddRepostTw(string postId, DTO.Mongo.Account account, string message,
            string senderUsername = null) {
            var result = false;

            if (string.IsNullOrEmpty(message)) {
                var retweetResult = await Core.Sender.PostTweet.Retweet(account, postId);
                result = retweetResult;
            } else {
                var repostMessage = await Core.Sender.PostWallMessage
                    .SendWallMessageToTwitter(message + " https://twitter.com/" + senderUsername + "/status/" + postId,
                        account.SourceNetworkId, account, null, null, null, null, null);

                // The send call gives no boolean, so a non-null result counts as success.
                result = repostMessage != null;
            }
            return result;
        }

        private static async Task<bool> AddRepostFB(string postId, DTO.Mongo.Account account, string message) {
            var run = new TaskFactory();
            var response = false;
            var mre = new ManualResetEvent(false);
            return await run.StartNew(() => {
                FacebookRepository _repository = new FacebookRepository(account.Token);
                _repository.Repost(new RequestCallback<FbPost>(callback => {
                    response = true;
                    mre.Set();
                }), new ErrorCallback(err => { mre.Set(); }), postId, message);
                // Same 20-second timeout behaviour as the VKontakte wrapper: a timeout or error
                // leaves response false.
                mre.WaitOne(20000);
                return response;
            });
        }

        public static async Task<bool> RepostRallenix(
            DTO.Mongo.Account myRALLENIXAccount,
            string postId,
            string commentToRepost,
            List<byte[]> byteImages = null, List<string> imageNames = null,
            List<MediaItem> mediaNames = null, bool sendByGroup = false) {
            // The postId goes in the wall-message call so the new message refers to the original
            // post. sendByGroup is passed through unchanged.
            var postResult = await Core.Sender.PostWallMessage
                .SendWallMessageToRallenix(commentToRepost, myRALLENIXAccount.SourceNetworkId, myRALLENIXAccount, byteImages, imageNames,
                    mediaNames, postId, null, null, null, null, sendByGroup);

		    return postResult != null;
        }

        public static async Task<bool> AddRepost(DTO.Mongo.Account account, string commentToRepost, string postId,
            string postOwnerId, string senderUsername = null,
            List<byte[]> byteImages = null, List<string> imageNames = null,
            List<MediaItem> mediaNames = null) {
            var result = false;
            // Matching is exact and case-sensitive. Any other network type skips every case and
            // returns false.
            switch (account.NetworkType) {
                case "VKontakte": {
                        var response = await AddRepostVk(postId, account, commentToRepost, postOwnerId);
                        result = response;
                        break;
                    }
                case "Facebook": {
                        var response = await AddRepostFB(postId, account, commentToRepost);
                        result = response;
                        break;
                    }
                case "Twitter": {
                        var response = await AddRepostTw(postId, account, commentToRepost, senderUsername);

                        result = response;

                        break;
                    }
                case "RALLENIX": {
                        // sendByGroup is not forwarded here, so reposts through this path use its
                        // default of false.
                        result = await RepostRallenix(account, postId, commentToRepost, byteImages, imageNames, mediaNames);

                        break;
                    }
            }

            return result;
        }
    }


    /// <summary>
    /// Holds a success flag together with either a typed result or an error message.
    /// </summary>
    public struct RequestResponse<T> {
        public bool IsSuccess { get; set; }
        public T Result { get; set; }
        public string ErrorMessage { get; set; }
    }
}
