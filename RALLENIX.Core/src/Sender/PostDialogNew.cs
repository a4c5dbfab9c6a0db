/*
 * Wraps callback-based messaging APIs for several social networks in awaitable methods that create
 * dialogs, send or delete messages, change dialog membership, mark messages read and manage
 * auto-answer templates. Each method starts a task on a new TaskFactory and calls a ClientApi,
 * VKRepository, TwitterRepository or LinkedInRepository method with success and error callbacks.
 * That task then blocks on a ManualResetEvent until a callback sets it or a timeout passes. The
 * callbacks write into a captured local, and the method returns that local, so a timeout yields
 * whatever value it held at that moment. For ClientApi calls, an error whose message contains 401
 * triggers GetPage.RefreshTokens on the account and a recursive call of the same method, whose
 * result replaces the local. The public dispatchers choose the per-network path from
 * Account.NetworkType.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Model.LinkedIn;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Model.VKontakte;

#endregion

namespace RALLENIX.Core.Sender
{
    /// <summary>
    /// Holds no state of its own: every call creates its own event, factory and API client, so
    /// concurrent calls share only the Account object, whose tokens a refresh may change.
    /// </summary>
    public static class PostDialogNew
    {
        /// <summary>
        ///     Создает новый диалог для отправки сообщений
        /// </summary>
        /// <param name="participantIds">Id пользователей, с которыми начинается диалог </param>
        public static async Task<string> CreateNewMultiDialog(Account account, List<string> participantIds,
            string messageText = null, string name = null, List<string> fileNamesList = null,
            List<byte[]> bytePhotosList = null, List<MediaItem> mediaItems = null, Geo location = null)
        {
            string dialogId = null;

            // NetworkType is compared as an exact, case-sensitive string, and any other value,
            // LinkedIn included, leaves dialogId null.
            switch (account.NetworkType)
            {
                case "RALLENIX":
                    // Only the RALLENIX path forwards the message text, attachments and location
                    // together with the creation request.
                    dialogId =
                        await
                            CreateNewRallenixDialog(account, messageText, name, participantIds, fileNamesList,
                                bytePhotosList, mediaItems, location);
                    break;

                case "VKontakte":
                    // The VK path uses only the title and participant ids, so messageText and
                    // attachments are dropped here.
                    dialogId = await CreateNewVkontakteMultiDialog(account, name, participantIds);
                    break;

                case "Twitter":
                    // Twitter has no creation step, so the first participant id serves as the
                    // dialog id; for example, ["123", "456"] gives "123", and an empty list gives
                    // null.
                    dialogId = participantIds.FirstOrDefault();
                    break;
            }

            return dialogId;
        }

        /// <summary>
        /// Returns the new dialog id, the literal "Blacklisted by user" on a 403 error, or null on
        /// other errors or when no callback arrives within 20 seconds.
        /// </summary>
        private static async Task<string> CreateNewRallenixDialog(Account account, string messageText, string title, List<string> participantIds, List<string> fileNamesList = null, List<byte[]> bytePhotosList = null, List<MediaItem> mediaItems = null, Geo location = null)
        {
            string newDialogId = null;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            // StartNew runs the lambda on the thread pool, so the blocking WaitOne below occupies
            // a pool thread rather than the caller; the awaited value is the same local that the
            // callbacks assign.
            newDialogId = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).CreateDialog(newDialogIdResult =>
                {
                    newDialogId = newDialogIdResult;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401"))
                    {
                        if (!string.IsNullOrEmpty(account.Token))
                        {
                            // The return value of RefreshTokens is not checked here, so the retry
                            // runs whether or not the refresh reported success.
                            GetPage.RefreshTokens(account);
                            newDialogId = await PostDialogNew.CreateNewRallenixDialog(account, messageText, title, participantIds,
                                fileNamesList, bytePhotosList, mediaItems, location);
                        }
                    }
                    // This test runs independently of the 401 branch; callers receive the sentinel
                    // string in place of an id and must tell the two apart.
                    if (error.Message.Contains("403"))
                    {
                        newDialogId = "Blacklisted by user"; }
                    mre.Set();
                }, text:messageText, participantsId:participantIds, dialogName:title,fileNamesList:fileNamesList, bytePhotosList:bytePhotosList, mediaItems:mediaItems, location:location);
                // When the 20 seconds pass, WaitOne returns false and execution continues,
                // returning null unless a callback has already written a value.
                mre.WaitOne(20000);
                return newDialogId;
            });
            return newDialogId;
        }

        /// <summary>
        /// Creates a VK multi-user dialog from a comma-joined id list and returns the response
        /// value, or null on error or after 20 seconds.
        /// </summary>
        private static async Task<string> CreateNewVkontakteMultiDialog(Account vkAccount, string title,
            List<string> participantIds)
        {
            string newDialogId = null;

            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            newDialogId = await taskToGet.StartNew(() =>
            {
                var temp = "";
                foreach (var id in participantIds)
                {
                    // For ["11", "22", "33"] the loop builds "11,22,33,", and the trailing comma
                    // is then cut off.
                    temp += id + ",";
                }
                // Expects at least one id, since with an empty list temp is "" and Substring(0,
                // -1) throws ArgumentOutOfRangeException.
                temp = temp.Substring(0, temp.Length - 1);

                var vkRepository = new VKRepository(vkAccount.SourceNetworkId, vkAccount.Token);
                vkRepository.CreateNewMultiDialog(id =>
                {
                    newDialogId = id.response;
                    mre.Set();
                },
                    error =>
                    {
                        // Errors record nothing, so the method returns null.
                        mre.Set();
                    },
                    title, temp);
                mre.WaitOne(20000);
                return newDialogId;
            });

            return newDialogId;
        }

        /// <summary>
        /// Returns true only when the success callback fires, and false on any error without a
        /// successful retry.
        /// </summary>
        public static async Task<bool> RenameDialog(Account account, string dialogId, string newDialogName)
        {
            var result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).RenameDialog(success =>
                {
                    result = true;
                    mre.Set();
                }, async err =>
                {
                    result = false;
                    if (err.Message.Contains("401"))
                    {
                        if (!string.IsNullOrEmpty(account.Token))
                        {
                            // Unlike the other ClientApi wrappers, this one retries only when
                            // RefreshTokens returns true; otherwise the result stays false.
                            if (GetPage.RefreshTokens(account))
                                result = await PostDialogNew.RenameDialog(account, dialogId, newDialogName);
                        }
                    }
                    mre.Set();
                }, dialogId, newDialogName);
                // The wait has no timeout, so the worker thread blocks until one of the callbacks
                // fires.
                mre.WaitOne();
                return result;
            });

            return result;
        }

        /// <summary>
        ///     Добавить пользователя в диалог
        /// </summary>
        public static async Task<bool> AddUserToDialog(Account account, string dialogId, List<string> participantsId)
        {
            var result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).AddUsersToDialog(success =>
                {
                    result = true;
                    mre.Set();
                }, async err =>
                {
                    result = false;
                    if (err.Message.Contains("401"))
                    {
                        if (!string.IsNullOrEmpty(account.Token))
                        {
                            // The refresh result is ignored, and the retry runs with whatever
                            // token the account now holds.
                            GetPage.RefreshTokens(account);
                            result = await PostDialogNew.AddUserToDialog(account, dialogId, participantsId);
                        }
                    }
                    mre.Set();
                }, dialogId, participantsId);
                // The wait has no timeout here either.
                mre.WaitOne();
                return result;
            });

            return result;
        }

        /// <summary>
        ///     Удалить пользователя из диалога
        /// </summary>
        public static async Task<bool> RemoveUserFromDialog(Account account, string dialogId, string userId)
        {
            var result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                // Removes a single user, unlike AddUsersToDialog, which takes a list.
                new ClientApi(account.Token).RemoveUserFromDialog(success =>
                {
                    result = true;
                    mre.Set();
                }, async err =>
                {
                    result = false;
                    if (err.Message.Contains("401"))
                    {
                        if (!string.IsNullOrEmpty(account.Token))
                        {
                            GetPage.RefreshTokens(account);
                            result = await PostDialogNew.RemoveUserFromDialog(account, dialogId, userId);
                        }
                    }
                    mre.Set();
                }, dialogId, userId);
                // Blocks without a timeout until a callback fires.
                mre.WaitOne();
                return result;
            });

            return result;
        }

        /// <summary>
        /// Dispatches by network: myPageInfo reaches only RALLENIX, isMultiDialog reaches only VK,
        /// attachments reach RALLENIX and VK, and Twitter and LinkedIn receive just the text; an
        /// unknown network type returns null.
        /// </summary>
        public static async Task<string> SendMessageToDialog(Account account, string dialogId, string messageText,
            bool isMultiDialog = false, PageInfo myPageInfo = null, List<string> fileNamesList = null,
            List<byte[]> bytePhotosList = null, List<MediaItem> mediaItems = null, Geo location = null)
        {
            string messageId = null;
            switch (account.NetworkType)
            {
                case "RALLENIX":
                    messageId =
                        await
                            SendMessageToRallenixDialog(account, dialogId, messageText, myPageInfo, fileNamesList,
                                bytePhotosList, mediaItems, location);
                    break;

                case "VKontakte":
                    messageId =
                        await
                            SendMessageToVkontakteDialog(account, dialogId, messageText, isMultiDialog, location,
                                fileNamesList, bytePhotosList, mediaItems);
                    break;

                case "Twitter":
                    messageId = await SendMessageToTwitterDialog(account, dialogId, messageText);
                    break;

                case "LinkedIn":
                    messageId = await SendMessageTolinkedinDialog(account, dialogId, messageText);
                    break;
            }
            return messageId;
        }

        /// <summary>
        /// Returns the new message id, "Blacklisted by user" on a 403 error, or null.
        /// </summary>
        private static async Task<string> SendMessageToRallenixDialog(Account account, string dialogId, string messageText, PageInfo myPageInfo = null, List<string> fileNamesList = null, List<byte[]> bytePhotosList = null, List<MediaItem> mediaItems = null, Geo location = null)
        {
            string messageId = null;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            // Set only when a 401 retry begins, so the waiting code below knows to allow extra
            // time for it.
            var retrying = false;
            messageId = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).SendMessageToDialog(messageIdResult =>
                {
                    messageId = messageIdResult;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401"))
                    {
                        if (!string.IsNullOrEmpty(account.Token))
                        {
                            retrying = true;
                            GetPage.RefreshTokens(account);
                            // Passing all eight arguments binds this recursive call to this
                            // private overload rather than the three-string public one.
                            messageId = await PostDialogNew.SendMessageToRallenixDialog(account, dialogId, messageText, myPageInfo, fileNamesList, bytePhotosList, mediaItems, location);
                        }
                    }
                        if (error.Message.Contains("403"))
                        {
                            messageId = "Blacklisted by user"; }
                        mre.Set();
                    }, messageText, dialogId, location, myPageInfo, fileNamesList, bytePhotosList, mediaItems);
                // The first wait lasts 60 seconds; if it times out after a retry has started, a
                // second 60-second wait follows, for 120 seconds in total, and without a retry the
                // method returns after the first timeout.
                if (!mre.WaitOne(60000) && retrying)
                    mre.WaitOne(60000);
                return messageId;
            });
            return messageId;
        }

        /// <summary>
        /// Sends an existing post by id into a dialog and returns true on success; calls with
        /// exactly an account and three strings bind here, because C# prefers the candidate that
        /// needs no default arguments.
        /// </summary>
        public static async Task<bool> SendMessageToRallenixDialog(Account account, string dialogId, string postId)
        {
            var result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).SendMessageToDialog(messageSent =>
                {
                    result = true;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.SendMessageToRallenixDialog(account, dialogId, postId);
                    }
                    mre.Set();
                }, dialogId, postId);
                // Waits 60 seconds, after which false is returned unless a callback has already
                // set the result.
                mre.WaitOne(60000);
                return result;
            });
            return result;
        }

        /// <summary>
        /// Creates a RALLENIX dialog from a post id and a user id through a separate CreateDialog
        /// overload, returning the dialog id or null.
        /// </summary>
        public static async Task<string> CreateRallenixDialog(Account account, string postId, string userId)
        {
            string result = null;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).CreateDialog(dialogId =>
                {
                    result = dialogId;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.CreateRallenixDialog(account, postId, userId);
                    }
                    mre.Set();
                }, postId, userId);
                // The wait has no timeout, so this call blocks until ClientApi reports back.
                mre.WaitOne();
                return result;
            });
            return result;
        }

        /// <summary>
        /// Sends through VK and returns the message id as text, or a special string for certain
        /// errors, or null.
        /// </summary>
        private static async Task<string> SendMessageToVkontakteDialog(Account account, string dialogId, string messageText,
            bool isMultiDialog, Geo location = null, List<string> fileNamesList = null, List<byte[]> bytePhotosList = null, List<MediaItem> mediaItems = null, string link = null)
        {
            string newMessageId = null;

            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            newMessageId = await taskToGet.StartNew(() =>
            {
                var vkRepository = new VKRepository(account.SourceNetworkId, account.Token);
                // Names and photos are built as parallel lists that start with copies of the
                // explicit lists, so null inputs simply add nothing.
                var tempPhotoList = new List<byte[]>();
                var tempNameList = new List<string>();
                if (bytePhotosList != null)
                    tempPhotoList.AddRange(bytePhotosList);

                if (fileNamesList != null)
                    tempNameList.AddRange(fileNamesList);

                if (mediaItems != null)
                    foreach (var item in mediaItems)
                    {
                        // Media items add their fileName and thumbnail at the same position in
                        // each list; the pairs stay aligned as long as fileNamesList and
                        // bytePhotosList have equal lengths.
                        tempNameList.Add(item.fileName);
                        tempPhotoList.Add(item.thumbnail);
                    }

                // The null-conditional operator yields null coordinates when no location is given.
                var latitude = location?.Latitude.ToString();
                var longitude = location?.Longitude.ToString();

                vkRepository.PostMessage(succesfullySentResult =>
                {
                    newMessageId = succesfullySentResult.response.ToString();
                    mre.Set();
                },
                    ErrorWhileSending =>
                    {
                        // Three known error texts are mapped to return values; each test runs in
                        // turn, so a later match overwrites an earlier one, and any other error
                        // leaves null.
                        if (ErrorWhileSending.Message.Contains("Validation required: please open redirect_uri in browser"))
                        {
                            // For a validation error, the caller receives the redirect_uri taken
                            // from the exception's Data instead of an id.
                            newMessageId = ErrorWhileSending.Data["redirect_uri"].ToString();
                        }
                        if (ErrorWhileSending.Message.Contains("Flood control: same message already sent"))
                        {
                            // For flood control, the full error message is returned in place of an
                            // id.
                            newMessageId = ErrorWhileSending.Message;
                        }
                        if (ErrorWhileSending.Message.Contains("Permission to perform this action is denied"))
                        {
                            newMessageId = "Blacklisted by user";
                        }

                        mre.Set();
                    },
                    dialogId, messageText,
                    isMultiDialog, latitude, longitude, tempNameList, tempPhotoList,link);
                // The wait lasts 60 seconds, the same as the RALLENIX send, and afterwards the
                // current value is returned.
                mre.WaitOne(60000);

                return newMessageId;
            });

            return newMessageId;
        }

        /// <summary>
        /// dialogId is what CreateNewMultiDialog returns for Twitter, which is the first
        /// participant id.
        /// </summary>
        private static async Task<string> SendMessageToTwitterDialog(Account account, string dialogId, string messageText)
        {
            string newMessageId = null;

            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            newMessageId = await taskToGet.StartNew(() =>
            {
                var twitterRepository = new TwitterRepository(account.Token, account.TokenSecret);

                twitterRepository.PostMessage(succesfullySentResult =>
                {
                    // Uses the string form of the sent message's id.
                    newMessageId = succesfullySentResult.id_str;
                    mre.Set();
                },
                    ErrorWhileSending =>
                    {
                        // Errors are not recorded, so a failed send returns null.
                        mre.Set();
                    },
                    dialogId, Uri.EscapeDataString(messageText));
                mre.WaitOne(20000);

                return newMessageId;
            });

            return newMessageId;
        }

        /// <summary>
        /// On success this returns the string "true" rather than a message id, and on an error or a
        /// 20-second timeout it returns null.
        /// </summary>
        private static async Task<string> SendMessageTolinkedinDialog(Account account, string dialogId, string messageText)
        {
            string newMessageId = null;

            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            newMessageId = await taskToGet.StartNew(() =>
            {
                var twitterRepository = new LinkedInRepository(account.Token);

                twitterRepository.PostMessage(succesfullySentResult =>
                {
                    newMessageId = "true";
                    mre.Set();
                },
                    ErrorWhileSending =>
                    {
                        mre.Set();
                    },
                    account.Name, messageText, dialogId);
                mre.WaitOne(20000);

                return newMessageId;
            });

            return newMessageId;
        }

        /// <summary>
        /// Returns the flag that ClientApi passes to the success callback, or false on error or
        /// after 20 seconds.
        /// </summary>
        public static async Task<bool> DeleteRallenixMessage(Account account, string dialogId, string messageId)
        {

            var result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).DeleteMessage(success =>
                {
                    result = success;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.DeleteRallenixMessage(account, dialogId, messageId);
                    }
                    mre.Set();
                }, dialogId, messageId);
                mre.WaitOne(20000);
                return result;
            });

            return result;
        }

        /// <summary>
        /// Like DeleteRallenixMessage, this returns the API's own success flag, defaulting to
        /// false.
        /// </summary>
        public static async Task<bool> SetMessageIsRead(Account account, string dialogId, string messageId)
        {
            bool result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).SetMessageIsRead(success =>
                {
                    result = success;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.SetMessageIsRead(account, dialogId, messageId);
                    }
                    mre.Set();
                }, dialogId, messageId);
                mre.WaitOne(20000);
                return result;
            });

            return result;
        }

        /// <summary>
        /// Starts a VK mark-as-read call without waiting for it: both callbacks are empty, so the
        /// outcome is discarded, and a null id returns at once.
        /// </summary>
        public static void SetMessageIsReadVk(Account account, string startMessageId)
        {
            if (startMessageId == null)
                return;
            new VKRepository(account.SourceNetworkId, account.Token).MarkAsRead(succesfullySentResult =>
            {
            }, ErrorWhileSending =>
            {
            }, startMessageId);
        }

        /// <summary>
        /// Returns the AutoAnswerInfo from the API, or null on a non-401 error, after a failed
        /// retry, or after 20 seconds.
        /// </summary>
        public static async Task<AutoAnswerInfo> SetAutoAnswerTemplate(Account account, string autoAnswerId, string template, string message)
        {
            AutoAnswerInfo result = null;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).SetAutoAnswerTemplate(success =>
                {
                    result = success;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.SetAutoAnswerTemplate(account, autoAnswerId, template, message);
                    }
                    else
                    {
                        result = null;
                    }
                    mre.Set();
                }, autoAnswerId, template, message);
                mre.WaitOne(20000);
                return result;
            });

            return result;
        }

        /// <summary>
        /// Returns the API's success flag, false on a non-401 error, or the retry's result after a
        /// 401 error.
        /// </summary>
        public static async Task<bool> DeleteAutoAnswerTemplate(Account account, string autoAnswerId)
        {
            bool result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).DeleteAutoAnswerTemplate(success =>
                {
                    result = success;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.DeleteAutoAnswerTemplate(account, autoAnswerId);
                    }
                    else
                    {
                        result = false;
                    }

                    mre.Set();
                }, autoAnswerId);
                mre.WaitOne(20000);
                return result;
            });

            return result;
        }

        /// <summary>
        /// Sends the whole dictionary in one request; any success callback gives true whatever its
        /// payload, and the wait below has no timeout.
        /// </summary>
        public static async Task<bool> SetLastMessagesAreRead(Account account, Dictionary<string, string> needToSetRead)
        {
            bool result = false;
            var taskToGet = new TaskFactory();
            var mre = new ManualResetEvent(false);
            result = await taskToGet.StartNew(() =>
            {
                new ClientApi(account.Token).SetLastMessagesAreRead(success =>
                {
                    result = true;
                    mre.Set();
                }, async error =>
                {
                    if (error.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        result = await PostDialogNew.SetLastMessagesAreRead(account, needToSetRead);
                    }
                    mre.Set();
                }, needToSetRead);
                mre.WaitOne();
                return result;
            });

            return result;
        }
    }
}
