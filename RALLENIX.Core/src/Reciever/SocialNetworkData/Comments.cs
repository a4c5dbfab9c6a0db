/*
 * Loads one page of comments on a wall message from VKontakte, Facebook or RALLENIX; Twitter gets
 * an empty page. GetComments dispatches on the account's network and awaits the matching loader.
 * It then stamps each comment with the network type and the post id, and outside VKontakte with a
 * like flag. Each loader starts an asynchronous repository call on a background task and blocks on
 * a ManualResetEvent for up to 20 seconds. It returns the comments with a LoadInfo that holds the
 * account's next cursor.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Client;
using RALLENIX.Core.Helpers;
using RALLENIX.Core.Mappers;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

#endregion

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    /// <summary>
    /// Комментарии
    /// </summary>
    public static class Comments
    {


        public static async Task<LoadHelper<GeneralComment>> GetComments(Account account, LoadInfo info, string count,
            string pageId, string wallMessageId)
        {
            
            var comments = new LoadHelper<GeneralComment>();
            // With a null info nothing is loaded, and the returned helper has null data and infos.
            if (info != null)
            {
                switch (account.NetworkType)
                {
                        
                    case SocialProvider.VKontakte:
                        comments = await GetCommentsVk(account, info, count, pageId, wallMessageId);
                        break;
                    case SocialProvider.Facebook:
                        comments = await GetCommentsFb(account, info, count, wallMessageId);
                        break;
                    case SocialProvider.Twitter:
                        // Twitter comments are not fetched; an empty page with cursor "0" tells
                        // the caller there are no more pages, and info is changed in place.
                        comments.data = new List<GeneralComment>();
                        info.Cursor = "0";
                        comments.infos = new List<LoadInfo> { info };
                        break;
                    case SocialProvider.RALLENIX:
                        comments = await GetCommentsRallenix(account, info, count, wallMessageId);
                        break;
                }
                // Network types not handled above leave data null, so this block is skipped for
                // them.
                if (comments != null && comments.data != null)
                {
                    comments.data.ForEach(x =>
                    {
                        x.NetworkType = account.NetworkType;
                        if (account.NetworkType != SocialProvider.VKontakte)
                        {
                            // A comment counts as liked when any of its likes comes from a page
                            // whose id equals the account's SourceNetworkId. With no Like list,
                            // the flag the mapper set is kept.
                            x.IsLiked = x.Like != null ? x.Like.Any(l => l.PageInfo != null && l.PageInfo.PageId == account.SourceNetworkId) : x.IsLiked;
                        }
                        x.PostId = wallMessageId;
                    });
                }
            }
            return comments;
        }


        public static async Task<LoadHelper<GeneralComment>> GetCommentsRallenix(Account account, LoadInfo info, string count, string wallMessageId)
        {
            TaskFactory factory = new TaskFactory();
            LoadHelper<GeneralComment> commentsHelper = new LoadHelper<GeneralComment>
            {
                data = new List<GeneralComment>(),
                infos = new List<LoadInfo>()
            };
            var loadHelper = await factory.StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                List<GeneralComment> comments = new List<GeneralComment>();
                LoadHelper<GeneralComment> retriedHelper = null;
                new ClientApi(account.Token).GetCommentsFromWallMessage(commentsJson =>
                {
                    if (commentsJson != null)
                    {
                        comments = commentsJson;
                    }
                    mre.Set();
                }, async err =>
                {
                    // On a 401 with a token, the tokens are refreshed and the whole load is
                    // awaited again recursively.
                    if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                    {
                        GetPage.RefreshTokens(account);
                        retriedHelper = await GetCommentsRallenix(account, info, count, wallMessageId);
                    }
                    // This runs after the awaited retry, so the outer wait is released only when
                    // the retried load finishes or the 20 seconds run out.
                    mre.Set();

                }, wallMessageId, count, info.Cursor);
                mre.WaitOne(20000);
                // A retried result replaces this attempt entirely.
                if (retriedHelper != null)
                {
                    return retriedHelper;
                }
                if (comments != null)
                {
                    commentsHelper.data.AddRange(comments);
                }
                // The next cursor is the old offset plus the number of comments received. Cursor
                // "10" with 7 comments gives "17", while an error or timeout gives back the same
                // offset.
                commentsHelper.infos.Add(new LoadInfo { AccountId = info.AccountId, Cursor = (Convert.ToInt32(info.Cursor) + (comments != null ? comments.Count : 0)).ToString() });
                return commentsHelper;
            });
            return loadHelper;
        }

        public static async Task<LoadHelper<GeneralComment>> GetCommentsFb(Account account, LoadInfo info, string count, string wallMessageId)
        {
            TaskFactory factory = new TaskFactory();
            LoadHelper<GeneralComment> commentsHelper = new LoadHelper<GeneralComment>
            {
                data = new List<GeneralComment>(),
                infos = new List<LoadInfo>()
            };
            var loadHelper = await factory.StartNew(() =>
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                List<GeneralComment> comments = new List<GeneralComment>();
                new FacebookRepository(account.Token).GetComments(commentsFb =>
                {
                    if (commentsFb != null && commentsFb.data.Count != 0)
                    {
                        comments = commentsFb.data.Select(x => FacebookMapper.MapToComment(x)).ToList();
                        // The mapped comments are reversed, so they are returned in the opposite
                        // order to the one Facebook sent them in.
                        comments.Reverse();
                        // A next link means more pages exist, so the after cursor is stored.
                        // Without one the cursor becomes "0".
                        if (commentsFb.paging.next != null)
                        {
                            commentsHelper.infos.Add(new LoadInfo
                            {
                                AccountId = info.AccountId,
                                Cursor = commentsFb.paging.cursors.after
                            });
                        }
                        else
                        {
                            commentsHelper.infos.Add(new LoadInfo
                            {
                                AccountId = info.AccountId,
                                Cursor = "0"
                            });
                        }
                    }
                    else
                    {
                        // An empty page or a null response keeps the caller's info unchanged.
                        commentsHelper.infos.Add(info);
                    }
                    mre.Set();
                }, err =>
                {
                    commentsHelper.infos.Add(info);
                    mre.Set();
                }, wallMessageId, info.Cursor, count);
                // If no callback arrives within 20 seconds, the helper is returned with no
                // comments and no LoadInfo.
                mre.WaitOne(20000);
                commentsHelper.data.AddRange(comments);
                return commentsHelper;
            });
            return loadHelper;
        }

        public static async Task<LoadHelper<GeneralComment>> GetCommentsVk(Account account, LoadInfo info, string count,
            string pageId, string wallMessageId)
        {
            TaskFactory factory = new TaskFactory();
            LoadHelper<GeneralComment> commentsHelper = new LoadHelper<GeneralComment>
            {
                data = new List<GeneralComment>(),
                infos = new List<LoadInfo>()
            };
            ManualResetEvent mrev = new ManualResetEvent(false);
            var loadHelper = await factory.StartNew(() =>
            {
                List<GeneralComment> comments = new List<GeneralComment>();
                new VKRepository(account.TokenSecret, account.Token).GetPostComment(commentsVk =>
                {
                    if (commentsVk.response.items != null && commentsVk.response.items.Count != 0)
                    {
                        foreach (var itemComment in commentsVk.response.items)
                        {
                            // Each comment's author is looked up in profiles by from_id, and the
                            // first group in the response is passed for every comment.
                            comments.Add(
                                VKontakteMapper.MapToGeneralComment(itemComment,
                                    commentsVk.response.profiles.FirstOrDefault(ti => ti.id == itemComment.from_id),
                                    commentsVk.response.groups.FirstOrDefault()));
                        }
                        // The cursor is an offset advanced by the number of items received: Cursor
                        // "20" with 15 items gives "35".
                        commentsHelper.infos.Add(new LoadInfo
                        {
                            AccountId = info.AccountId,
                            Cursor = ((int.Parse(info.Cursor) + commentsVk.response.items.Count)).ToString()
                        });
                    }
                    else
                    {
                        commentsHelper.infos.Add(info);
                    }
                    mrev.Set();
                }, err =>
                {
                    commentsHelper.infos.Add(info);
                    mrev.Set();
                }, pageId, wallMessageId, int.Parse(info.Cursor), int.Parse(count));
                mrev.WaitOne(20000);
                // Comments are ordered oldest first by CreateDate before being returned.
                comments.Sort((a, b) => DateTime.Compare(a.CreateDate, b.CreateDate));
                commentsHelper.data.AddRange(comments);
                return commentsHelper;
            });
            return loadHelper;
        }

    }


}
