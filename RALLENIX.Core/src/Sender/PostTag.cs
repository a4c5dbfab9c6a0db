/*
 * Sends tag and censure changes for an account's page through ClientApi, and computes the change
 * list for a page's tags locally. EditItemTags waits on a background task, while the directory and
 * censure methods block the caller's thread. Every server call waits up to 20 seconds and, on a
 * 401 error, refreshes the tokens and awaits the same method again. CalculatePageTagsChanges needs
 * no network and updates the caller's tag list as it builds the changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Sender
{
    public static class PostTag
    {
        public static async Task<bool> EditItemTags(Account account, ItemTagChange itemTagsChange, PageTagChange pageTagsChange)
        {
            var tf = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var result = false;
            var tag = await tf.StartNew(() =>
            {
                new ClientApi(account.Token).EditItemTags(
                success =>
                {
                    // The server's boolean is returned as is, so the callback can still report
                    // false without an error.
                    result = success;
                    mre.Set();
                },
                async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        // The async error handler sets the event only after this retry completes,
                        // so its result is what the wait sees.
                        result = await EditItemTags(account, itemTagsChange, pageTagsChange);
                    }
                    mre.Set();
                },
                itemTagsChange, pageTagsChange);
                mre.WaitOne(20000);
                return result;
            });
            return tag;
        }

        public static async Task<bool> AddTagToTagDirectory(Account account, string tagName)
        {
            // Apart from the callbacks this method has no await, so it blocks the calling thread
            // for up to 20 seconds and returns a completed task.
            bool success = false;
            var mre = new ManualResetEvent(false);
            new ClientApi(account.Token).CreateTagInPage(
                tag =>
                {
                    success = tag;
                    mre.Set();
                },
                async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        success = await AddTagToTagDirectory(account, tagName);
                    }
                    mre.Set();
                }, tagName);
            mre.WaitOne(20000);
            return success;
        }

        public static async Task<bool> RemoveTagFromTagDirectory(Account account, string tagName)
        {
            // Uses the same blocking pattern as AddTagToTagDirectory, with the server's boolean as
            // the answer.
            bool success = false;
            var mre = new ManualResetEvent(false);
            new ClientApi(account.Token).RemoveTagInPage(
                tag =>
                {
                    success = tag;
                    mre.Set();
                },
                async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        success = await RemoveTagFromTagDirectory(account, tagName);
                    }
                    mre.Set();
                }, tagName);
            mre.WaitOne(20000);
            return success;
        }

        /// <summary>
        /// Emits one TagChange per entry of newTags, in order, and mutates myTags so counts stay
        /// current. An existing name (exact, case-sensitive match) gets its Count incremented and
        /// action Increment; a new name is appended with Count 1 and action Create. Example:
        /// newTags [a, b, a] with myTags [a:3] gives Increment a (4), Create b (1), Increment a
        /// (5). Null or empty newTags yields an empty Changes list; otherwise myTags must be
        /// non-null.
        /// </summary>
        public static PageTagChange CalculatePageTagsChanges(List<String> newTags, List<PageTagInfo> myTags)
        {
            PageTagChange result = new PageTagChange()
            {
                Changes = new List<TagChange>()
            };
            if(newTags != null && newTags.Count > 0)
            {
                foreach(string nt in newTags)
                {
                    string cAction = string.Empty;
                    if(myTags.Any(t => t.Name == nt))
                    {
                        cAction = "Increment";
                        (myTags.First(t => t.Name == nt).Count)++;
                    }
                    else
                    {
                        cAction = "Create";
                        // Adding to myTags makes a later duplicate in newTags count as Increment
                        // rather than a second Create.
                        myTags.Add(new PageTagInfo()
                        {
                            _id = "_id",
                            Name = nt,
                            Count = 1
                        });
                    }
                    result.Changes.Add(new TagChange
                    {
                        Name = nt,
                        Action = cAction
                    });
                }
            }
            return result;
        }
        /// <summary>
        /// Same blocking call-and-wait pattern, creating a censure entry for the tag name.
        /// </summary>
        public static async Task<bool> AddCensure(Account account, string tagName)
        {
            bool success = false;
            var mre = new ManualResetEvent(false);
            new ClientApi(account.Token).CreateCensure(
                create =>
                {
                    success = create;
                    mre.Set();
                },
                async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        success = await AddCensure(account, tagName);
                    }
                    mre.Set();
                }, tagName);
            mre.WaitOne(20000);
            return success;
        }

        /// <summary>
        /// Same blocking call-and-wait pattern, removing the censure entry for the tag name.
        /// </summary>
        public static async Task<bool> RemoveCensure(Account account, string tagName)
        {
            bool success = false;
            var mre = new ManualResetEvent(false);
            new ClientApi(account.Token).RemoveCensure(
                tag =>
                {
                    success = tag;
                    mre.Set();
                },
                async err =>
                {
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        success = await RemoveCensure(account, tagName);
                    }
                    mre.Set();
                }, tagName);
            mre.WaitOne(20000);
            return success;
        }
    }
}
