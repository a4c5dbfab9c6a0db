/*
 * Builds Facebook Graph API request URLs from a stored access token and hands each one, with the
 * caller's success and error callbacks, to a FacebookRequest instance. Results arrive through
 * those callbacks, and the methods return nothing. Three private builders produce the base
 * strings. Many public methods then rewrite that output with string Replace, either to turn a
 * second '?' into '&' or to change or drop the default limit of 25, so the builders' exact output
 * text is part of the contract. Paged methods mostly treat a cursor of "0" as a request for the
 * first page and send any other cursor value unchanged as the whole request URL.
 */
namespace RALLENIX.Core.Repository
{
    using System;
    using Newtonsoft.Json.Linq;
    using Request;

    using RALLENIX.DTO.Interfaces;
    using RALLENIX.DTO.Model.Facebook;
    using RALLENIX.DTO.Mongo;

    /// <summary>
    /// Each instance is bound to one token for its lifetime. All calls share the same
    /// FacebookRequest and token, and the only state is set in the constructor.
    /// </summary>
    public class FacebookRepository
    {
        /// <summary>
        /// Prefix of every URL built below. AddPhotoForMessage writes the same prefix out in full
        /// instead of using this constant.
        /// </summary>
        private const string GRAPH_API_V22 = "https://graph.facebook.com/v2.2/";

        private const string GRAPH_API_V25 = "https://graph.facebook.com/v2.5/";

        /// <summary>
        /// Used by CreateGroup as the owning id when no idApp is passed.
        /// </summary>
        private const string APP_ID = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Performs the network calls. Public methods finish by passing a URL and both callbacks to
        /// its Request, PostRequest, DeleteRequest or PostDataRequest.
        /// </summary>
        private FacebookRequest rqst;

        /// <summary>
        /// Set once by the constructor. Each builder turns a null token into an empty string, so
        /// the URL then ends in "access_token=" with no value rather than failing.
        /// </summary>
        private string Token { get; set; }

        public FacebookRepository(string token)
        {
            this.rqst = new FacebookRequest();
            this.Token = token;
        }

        /// <summary>
        /// Builds a read URL of the form prefix + query +
        /// "?fields=a,b&amp;limit=25&amp;access_token=T". Example: query "me" with fields
        /// {"id","name"} and token "T" gives
        /// ".../v2.2/me?fields=id,name&amp;limit=25&amp;access_token=T". A single field entry may
        /// already contain commas, because entries are only joined.
        /// </summary>
        private string GetRequestUrl(string query, string[] fields)
        {
            var token = this.Token ?? string.Empty;
            var fields_query = string.Empty;
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    // Each field is followed by a comma, so after the loop the string ends in one
                    // extra comma.
                    fields_query += field + ",";
                }
            }

            if (fields_query != string.Empty)
            {
                // Replaces the trailing comma with '&' so that the limit parameter can follow.
                fields_query = fields_query.Substring(0, fields_query.Length - 1) + "&";
                fields_query = "?fields=" + fields_query;
            }
            else
            {
                // With a null or empty fields array, the query string starts at limit. If the
                // caller's query already holds its own '?', the result has a second '?', and
                // callers remove it with Replace("?limit", ...).
                fields_query = "?";
            }

            // Every GET URL gets limit=25. Callers search for the literal text "?limit=25" or
            // "limit=25&", so changing this text silently breaks their rewrites.
            fields_query += "limit=25" + "&";
            return GRAPH_API_V22 + query + fields_query + "access_token=" + token;
        }

        /// <summary>
        /// Produces prefix + query + "&amp;access_token=T" and never adds '?'. When query has no
        /// '?' of its own, callers replace "&amp;access_token" with "?access_token" to make the URL
        /// valid.
        /// </summary>
        private string PostRequestUrl(string query, string[] fields)
        {
            var token = this.Token ?? string.Empty;
            var fields_query = "&";
            return GRAPH_API_V22 + query + fields_query + "access_token=" + token;
        }

        /// <summary>
        /// Pairs fields[i] with data[i] as name=value. The data array must have at least as many
        /// entries as fields, or indexing throws. A null data entry becomes an empty value. No '?'
        /// is added, so the caller must end query with '?' or put it in the first field name.
        /// Example: "me/feed?" with {"message"} and {"hi"} gives
        /// ".../me/feed?message=hi&amp;limit=25&amp;access_token=T".
        /// </summary>
        private string PostRequestUrl(string query, string[] fields, string[] data)
        {
            var token = this.Token ?? string.Empty;
            var fields_query = string.Empty;
            for (int i = 0; i < fields.Length; i++)
            {
                // Only the values are escaped, and the field names go in as given. For example, "a
                // b" becomes "a%20b".
                fields_query = fields_query + fields[i] + "=" + Uri.EscapeDataString(data[i] ?? string.Empty) + "&";
            }

            if (fields_query != string.Empty)
            {
                // Drops the last '&' and appends one again, so the string still ends in a single
                // '&' ahead of the limit parameter.
                fields_query = fields_query.Substring(0, fields_query.Length - 1) + "&";
                fields_query = fields_query;
            }
            else
            {
                // With no pairs, the builder falls back to starting the query string at limit, as
                // GetRequestUrl does.
                fields_query = "?";
            }

            fields_query += "limit=25" + "&";
            return GRAPH_API_V22 + query + fields_query + "access_token=" + token;
        }

        #region User

        /// <summary>
        /// Reads one user's profile, with the caller's id or the token owner ("me") when null or
        /// empty. The likes entry asks for a nested edge with its own sub-fields inside the single
        /// response.
        /// </summary>
        public void GetProfile(RequestCallback<FbUser> callback, ErrorCallback errorCallback, string userId = null)
        {
            if (string.IsNullOrEmpty(userId))
            {
                userId = "me";
            }

            var query = this.GetRequestUrl(
                userId,
                new[]
                {
                    "id",
                    "picture.type(large)",
                    "education",
                    "email",
                    "about",
                    "birthday",
                    "first_name",
                    "gender",
                    "name",
                    "last_name",
                    "bio",
                    "link",
                    "age_range",
                    "updated_time",
                    "verified",
                    "website",
                    "timezone",
                    "political",
                    "relationship_status",
                    "work",
                    "languages",
                    "interested_in",
                    "inspirational_people",
                    "hometown",
                    "favorite_teams",
                    "cover",
                    "religion",
                    "likes{can_post,id,name,category,picture.type(large)}",
                    "location"
                });
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion User

        #region Friends

        /// <summary>
        /// Fetches the user plus a nested friends edge in one request, using the default limit of
        /// 25.
        /// </summary>
        public void GetFriends(RequestCallback<FbUser> callback, ErrorCallback errorCallback, string userId = null)
        {
            if (string.IsNullOrEmpty(userId))
            {
                userId = "me";
            }

            var query = this.GetRequestUrl(
                userId,
                new[] { "id", "name", "picture.type(large)", "friends{id,name,picture.type(large)}" });

            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// Paged friends list. On the first page ("0"), a non-empty count switches to the friends
        /// edge itself. Any other cursor value is sent unchanged as the full URL, so it must
        /// already carry its own token.
        /// </summary>
        public void GetFriends(RequestCallback<FbEdge<FbUser>> callback, ErrorCallback errorCallback, string count = null, string userId = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "me";
                }

                if (!string.IsNullOrEmpty(count))
                {
                    // Builds the nested-field URL and then swaps its whole query string for an
                    // edge query. With count "5",
                    // ".../me?fields=...friends.limit(5){...}&limit=25&access_token=T" becomes
                    // ".../me/friends?limit=5&fields=id,name,picture.type(large)&access_token=T".
                    // The Replace target must match the builder's output exactly, or the nested
                    // form is sent.
                    var query2 = this.GetRequestUrl(
                   userId,
                   new[] { "id", "name", "picture.type(large)", "friends.limit(" + count + "){id,name,picture.type(large)}" }).Replace("?fields=id,name,picture.type(large),friends.limit(" + count + "){id,name,picture.type(large)}" + "&limit=25", "/friends?limit=" + count + "&fields=id,name,picture.type(large)");

                    this.rqst.Request(callback, errorCallback, query2);
                }
                else
                {
                    // Without a count, the nested friends edge is requested with the default limit
                    // of 25.
                    var query = this.GetRequestUrl(
                 userId,
                 new[] { "id", "name", "picture.type(large)", "friends{id,name,picture.type(large)}" });

                    this.rqst.Request(callback, errorCallback, query);
                }
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }
        #endregion Friends

        #region Photo

        /// <summary>
        /// The album id carries its own "?fields=" part, so the builder adds a second "?limit=25".
        /// Replace turns that into "&amp;limit=count". Example: count "10" gives
        /// ".../A/photos?fields=picture,source&amp;limit=10&amp;access_token=T". A null count
        /// leaves "limit=" with no value.
        /// </summary>
        public void GetPhotosInAlbumLoad(RequestCallback<FbEdge<FbPhoto>> callback, ErrorCallback errorCallback, string albumId, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                var query = this.GetRequestUrl(albumId + "/photos?fields=picture,source", new string[] { });
                query = query.Replace("?limit=25", "&limit=" + count);
                this.rqst.Request(callback, errorCallback, query);
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        /// <summary>
        /// The count sets both the nested comments.limit(...) and the top-level limit parameter.
        /// The comments sub-query also requests newest-first ordering and a summary.
        /// </summary>
        public void GetFullPhoto(RequestCallback<FbPhoto> callback, ErrorCallback errorCallback, string photoId, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                var query = this.GetRequestUrl(photoId + "?fields=source,likes,comments.limit(" + count + ").filter(stream).summary(1).order(reverse_chronological){id,created_time,message,likes{id,name,pic_square,link,username},from{id,name,picture.type(square)}}", new string[] { });
                query = query.Replace("?limit=25", "&limit=" + count);
                this.rqst.Request(callback, errorCallback, query);
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        public void GetCommentsToPhoto(RequestCallback<FbEdge<FbComment>> callback, ErrorCallback errorCallback, string photoId, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                // Same '?'-to-'&' rewrite as GetPhotosInAlbumLoad, applied to the photo's comments
                // edge.
                var query = this.GetRequestUrl(photoId + "/comments?fields=id,created_time,message,likes{id,name,pic_square,link,username},from{id,name,picture.type(square)}", new string[] { });
                query = query.Replace("?limit=25", "&limit=" + count);
                this.rqst.Request(callback, errorCallback, query);
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        #endregion Photo

        #region Wall

        /// <summary>
        /// Paged feed for a user, or for "me" when userId is null or empty. Cursor "0" builds the
        /// first-page URL, and other values are sent unchanged as the URL.
        /// </summary>
        public void GetWall(RequestCallback<FbEdge<FbPost>> callback, ErrorCallback errorCallback, string count = null, string userId = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "me";
                }

                var query = string.Empty;
                if (!string.IsNullOrEmpty(count))
                {
                    query = this.GetRequestUrl(
                        userId + "/feed",
                        new[]
                        {
                        "id,application,from{id,name,picture.type(large)},link,created_time,message,story,"
                        + "type,status_type,likes{id,name,picture.type(large)},attachments,source,comments{created_time}"
                        });
                    // Here the fields form the query string, so the limit follows '&'. Matching
                    // "limit=25&" sets the requested page size. Example: count "15" gives
                    // "...&limit=15&access_token=T".
                    query = query.Replace("limit=25&", "limit=" + count + "&");
                }
                else
                {
                    query = this.GetRequestUrl(
                        userId + "/feed",
                        new[]
                        {
                        "id,application,from{id,name,picture.type(large)},link,created_time,message,story,"
                        + "type,status_type,likes{id,name,picture.type(large)},attachments,source,comments{created_time}"
                        });
                    // Without a count, the limit parameter is removed entirely, leaving the page
                    // size to the server.
                    query = query.Replace("limit=25&", "");
                }

                this.rqst.Request(callback, errorCallback, query);
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        /// <summary>
        /// Loads an object together with its nested feed, including each post's comments with likes
        /// and authors, in one response typed as FbProfile.
        /// </summary>
        public void GetWall(RequestCallback<FbProfile> callback, ErrorCallback errorCallback, string objectId = null)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                objectId = "me";
            }

            var query = this.GetRequestUrl(objectId,
                new[]
                {
                    "id,application,name,picture.type(large)",
                    "feed{id,from{id,name,picture.type(large)},created_time,"
                    + "message,story,type,status_type,likes{id,name,picture.type(large)},attachments,"
                    + "source,comments{likes{picture,name},created_time,from{picture,name},message}}"
                });
            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// The cursor here is an "after" paging value, not a full URL, and null means the first
        /// page. The same Replace also appends filter, summary and reverse-chronological ordering.
        /// With a null count, "limit=" is left with no value.
        /// </summary>
        public void GetComments(RequestCallback<FbEdge<FbComment>> callback, ErrorCallback errorCallback, string wallMessageId, string cursor = null, string count = null)
        {
            var query = string.Empty;
            if (cursor != null)
            {
                query = this.GetRequestUrl(
                    wallMessageId + "/comments?fields=id,created_time,message,likes{id,name,pic_square,link,username},from{id,name,picture.type(square)}&after=" + cursor,
                    new string[] { });
            }
            else
            {
                query = this.GetRequestUrl(wallMessageId + "/comments?fields=id,created_time,message,likes{id,name,pic_square,link,username},from{id,name,picture.type(square)}", new string[] { });
            }
            // Converts the builder's second "?limit=25" into
            // "&limit=count&filter=stream&summary=1&order=reverse_chronological", ahead of
            // "&access_token".
            query = query.Replace("?limit=25", "&limit=" + count + "&filter=stream&summary=1&order=reverse_chronological");
            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// Fetches a single post by id with its nested likes, attachments and comments.
        /// </summary>
        public void GetWallMessageById(RequestCallback<FbPost> callback, ErrorCallback errorCallback, string wallMessageId = null)
        {
            var query = this.GetRequestUrl(wallMessageId,
                new[]
                {
                    "id,application,from{id,name,picture.type(large)},created_time,message,story,type,"
                    + "status_type,likes{id,name,picture.type(large)},attachments,source,comments{likes{picture,name},"
                    + "created_time,from{picture,name},message}"
                });

            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// Fetches a single comment and its author, with the author's picture.
        /// </summary>
        public void GetCommentById(RequestCallback<FbComment> callback, ErrorCallback errorCallback, string commentId = null)
        {
            var query = this.GetRequestUrl(
                commentId,
                new[] { "id,from{id,name,picture.type(large)},created_time,message" });
            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// The post id has no '?', so the token separator is fixed first and then
        /// "&amp;method=delete" is appended. Example: "1_2" gives
        /// ".../v2.2/1_2?access_token=T&amp;method=delete", sent through DeleteRequest.
        /// </summary>
        public void DeletePost(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string postId)
        {
            var query = this.PostRequestUrl(postId, new string[] { });
            query = query.Replace("&access_token", "?access_token") + "&method=delete";
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        public void EditPost(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string postId, string message)
        {
            // The '?' lives in the field name, so the URL becomes
            // ".../postId?message=<escaped>&limit=25&access_token=T".
            var query = this.PostRequestUrl(postId, new[] { "?message" }, new[] { message });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void Repost(RequestCallback<FbPost> callback, ErrorCallback errorCallback, string postId, string message)
        {
            // postId must contain at least one '_', or indexing [1] throws. Example: "111_222"
            // builds a link with story_fbid=222&id=111, which is posted to the token owner's feed
            // along with the escaped message.
            var splittedString = postId.Split('_');
            var query = this.PostRequestUrl(
                "me/feed?",
                new[] { "message", "link" },
                new[] { message, "www.facebook.com/permalink.php?story_fbid=" + splittedString[1] + "&id=" + splittedString[0] });
            this.rqst.PostRequest(callback, errorCallback, query);
        }
        #endregion Wall

        #region Statuses

        public void GetStatuses(RequestCallback<FbUser> callback, ErrorCallback errorCallback, string objectId = null)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                objectId = "me";
            }

            // Fields are inside the query, so only the second '?' is changed to '&', and the
            // default limit of 25 stays.
            var query = this.GetRequestUrl(objectId + "/statuses?fields=id,message,from", new string[] { });
            query = query.Replace("?limit", "&limit");
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Statuses

        #region News

        /// <summary>
        /// Paged home feed with the same cursor and count handling as the paged GetWall, against
        /// the /home edge.
        /// </summary>
        public void GetNews(RequestCallback<FbEdge<FbPost>> callback, ErrorCallback errorCallback, string count = null, string cursor = "0", string userId = null)
        {
            if (cursor == "0")
            {
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "me";
                }

                var query = string.Empty;
                if (!string.IsNullOrEmpty(count))
                {
                    query = this.GetRequestUrl(
                        userId + "/home",
                        new[]
                        {
                            "id,from{id,name,picture.type(large)},created_time,message,story,type,"
                            + "status_type,likes{id,name,picture.type(large)},attachments,source,link,"
                            + "comments{likes{picture,name},created_time,from{picture,name},message}"
                        });

                    // A non-empty count replaces the default page size, for example
                    // "limit=10&access_token=T".
                    query = query.Replace("limit=25&", "limit=" + count + "&");
                }
                else
                {
                    query = this.GetRequestUrl(
                        userId + "/home",
                        new[]
                        {
                            "id,from{id,name,picture.type(large)},created_time,message,story,type,"
                            + "status_type,likes{id,name,picture.type(large)},attachments,source,link,"
                            + "comments{likes{picture,name},created_time,from{picture,name},message,}"
                        });
                    // Without a count, the limit parameter is dropped from the URL.
                    query = query.Replace("limit=25&", "");
                }

                this.rqst.Request(callback, errorCallback, query);
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        /// <summary>
        /// Returns the user together with a nested home edge in a single FbUser response.
        /// </summary>
        public void GetNews(RequestCallback<FbUser> callback, ErrorCallback errorCallback, string objectId = null)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                objectId = "me";
            }

            var query = this.GetRequestUrl(objectId,
                new[]
                {
                    "id,name,picture.type(large)",
                    "home{id,from{id,name,picture.type(large)},created_time,message,story,type,"
                    + "likes{id,name,picture.type(large)},attachments, source}"
                });
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion News

        #region Comment

        /// <summary>
        /// Fetches an object's author and its nested comments, including each comment's likes and
        /// the user_likes and can_remove flags.
        /// </summary>
        public void GetComments(RequestCallback<FbPost> callback, ErrorCallback errorCallback, string objectId)
        {
            var query = this.GetRequestUrl(objectId,
                new[]
                {
                    "id,from",
                    "comments{id,from{id,name,picture.type(large)}," + "created_time,message,user_likes,can_remove," + "likes{id,name,picture.type(large)}}"
                });
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Comment

        #region Attachment

        public void GetPostAttachments(RequestCallback<FbEdge<FbAttachment>> callback, ErrorCallback errorCallback, string objectId)
        {
            // No rewrite is done, so the URL is ".../id/attachments?limit=25&access_token=T".
            var query = this.GetRequestUrl(objectId + "/attachments", new string[] { });
            this.rqst.Request(callback, errorCallback, query);
        }

        public void GetCommentAttachments(RequestCallback<FbAttachment> callback, ErrorCallback errorCallback, string objectId)
        {
            // Reads only the attachment field of a single object such as a comment.
            var query = this.GetRequestUrl(objectId, new[] { "attachment" });
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Attachment

        #region Messaging

        public void GetDialogs(RequestCallback<FbEdge<FbThread>> callback, ErrorCallback errorCallback)
        {
            // Requests inbox threads with their participants and messages as two nested field
            // entries.
            var query = this.GetRequestUrl("me/inbox", new[] { "to{id,name,picture}" , "comments{from{picture}, message}" });
            this.rqst.Request(callback, errorCallback, query);
        }

        public void GetDialogsWeb(RequestCallback<FbUser> callback, ErrorCallback errorCallback)
        {
            // Inbox nested inside the profile, with only the latest message per thread
            // (comments.limit(1)). The Replace keeps limit=25 but joins it with '&'.
            var query = this.GetRequestUrl("me?fields=id,name,picture,inbox{id,message,comments.limit(1),to{id,name,picture.width(800).height(800)}}", new string[] { });
            query = query.Replace("?limit", "&limit");
            this.rqst.Request(callback, errorCallback, query);
        }

        public void GetMessagesInDialogWeb(RequestCallback<FbThread> callback, ErrorCallback errorCallback, string dialogId)
        {
            // An empty id reports an ArgumentNullException through the error callback and returns
            // without sending a request.
            if (string.IsNullOrEmpty(dialogId))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            var query = this.GetRequestUrl(dialogId + "?fields=to{id,name,picture},id,message,comments", new string[] { });
            query = query.Replace("?limit", "&limit");
            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// On the first page, the thread's messages are limited by count (3 by default) through a
        /// nested comments.limit. Any other cursor is used as the complete URL.
        /// </summary>
        public void GetMessagesInDialogsLoad(RequestCallback<FbThread> callback, ErrorCallback errorCallback, string dialogId, string count = "3", string cursor = "0")
        {
            var query = string.Empty;
            if (cursor == "0")
            {
                query = GetRequestUrl(dialogId + "?fields=comments.limit(" + count + "){created_time,from{id,name,picture},id,message},to{id,name,picture},id", new string[] { }).Replace("?limit", "&limit");
            }
            else
            {
                query = cursor;
            }

            this.rqst.Request(callback, errorCallback, query);
        }

        public void GetExtraMessagesInFacebookDialog(RequestCallback<FbEdge<FbMessage>> callback, ErrorCallback errorCallback, string cursor)
        {
            // The cursor must be a complete request URL, because nothing is added to it here.
            this.rqst.Request(callback, errorCallback, cursor);
        }


        #endregion Messaging

        #region Pages

        public void GetPage(RequestCallback<FbPage> callback, ErrorCallback errorCallback, string pageId)
        {
            // Same empty-id guard as GetMessagesInDialogWeb. The page is then read with the
            // server's default fields plus limit=25.
            if (string.IsNullOrEmpty(pageId))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            var query = this.GetRequestUrl(pageId, new string[] { });
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Pages

        #region Event

        public void GetEvent(RequestCallback<FbEvent> callback, ErrorCallback errorCallback, string eventId)
        {
            if (string.IsNullOrEmpty(eventId))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            // The event id carries its own fields, so the second '?' is changed to '&'.
            var query = this.GetRequestUrl(eventId + "?fields=cover,id,name,description,picture.width(600)", new string[] { });
            query = query.Replace("?limit", "&limit");
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Event

        #region Group

        public void GetGroup(RequestCallback<FbGroup> callback, ErrorCallback errorCallback, string groupId)
        {
            if (string.IsNullOrEmpty(groupId))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            // Same guard and '?' rewrite as GetEvent, with group fields including the members
            // edge.
            var query = this.GetRequestUrl(groupId + "?fields=cover,id,name,description,privacy,updated_time,link,icon,parent,email,owner,venue,picture.width(600),members{administrator}", new string[] { });
            query = query.Replace("?limit", "&limit");
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Group


        #region Album



        /// <summary>
        /// Unlike most paged methods, the cursor here is sent as the "after" value inside the URL,
        /// and the default "0" is sent as after=0.
        /// </summary>
        public void GetAlbums(RequestCallback<FbEdge<FbAlbum>> callback, ErrorCallback errorCallback, string count = "25", string userId = null, string cursor = "0" )
        {
            if (string.IsNullOrEmpty(userId))
            {
                userId = "me";
            }

            var query = this.GetRequestUrl(userId + "/albums?after=" + cursor + "&fields=count,description,from,id,link,name,privacy,type,updated_time,picture,photos.limit(1)", new string[] { });
             
            query = query.Replace("?limit", "&limit="+count);
            this.rqst.Request(callback, errorCallback, query);
        }

        public void GetPhotosInAlbum(RequestCallback<FbEdge<FbPhoto>> callback, ErrorCallback errorCallback, string albumId)
        {
            // Requests each photo's likes and comments as nested edges and keeps the default limit
            // of 25.
            var query = this.GetRequestUrl(albumId + "/photos?fields=picture,source,from,likes{id,name},comments{id,created_time,message,likes{id,name,pic_square,link,username},from{id,name,picture.type(square)}}", new string[] { });
            query = query.Replace("?limit", "&limit");
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Album

        #region FB Photo Actions

        public void CreateNewPhotoAlbum(RequestCallback<FbAlbum> callback, ErrorCallback errorCallback, string pageId, string albumName, string albumDescription)
        {
            // The name and description are escaped, with null treated as empty. Because the query
            // already has '?', the "&access_token" added by the builder is correct as it stands.
            var query = this.PostRequestUrl(pageId + "/albums?name=" + Uri.EscapeDataString(albumName ?? string.Empty) + "&description=" + Uri.EscapeDataString(albumDescription ?? string.Empty), new string[] { });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void AddPhotoToAlbumFromFile(RequestCallback<FbPhotoResponse> callback, ErrorCallback errorCallback, string albumId, string fileName, Byte[] bytePhoto)
        {
            var token = this.Token ?? string.Empty;

            // Built directly rather than through a builder, because the photo bytes travel in the
            // request body under the form field "source" together with fileName.
            var url = GRAPH_API_V22 + albumId + "/photos?access_token=" + token;
            this.rqst.PostDataRequest(callback, errorCallback, url, "source", fileName, bytePhoto, null);
        }

        public void AddPhotoToAlbumFromUrl(RequestCallback<FbPhoto> callback, ErrorCallback errorCallback, string albumId, string photoURL)
        {
            // The photo URL is escaped before use. A null photoURL makes Uri.EscapeDataString
            // throw before any request is made.
            var query = this.PostRequestUrl(albumId + "/photos?url=" + Uri.EscapeDataString(photoURL), new string[] { });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void AddPhotoForMessage(RequestCallback<FbPhotoResponse> callback, ErrorCallback errorCallback, string fileName, Byte[] bytePhoto)
        {
            var token = this.Token ?? string.Empty;

            // Uploads to the token owner's photos edge, using the same body layout as
            // AddPhotoToAlbumFromFile.
            var url = "https://graph.facebook.com/v2.2/me/photos?access_token=" + token;
            this.rqst.PostDataRequest(callback, errorCallback, url, "source", fileName, bytePhoto, null);
        }

        #endregion FB Photo Actions

        #region Delete FB Photo

        public void DeleteFBPhoto(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string photoId)
        {
            // Like DeletePost, but without "&method=delete". It relies on DeleteRequest alone.
            var query = this.PostRequestUrl(photoId, new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        #endregion Delete FB Photo

        #region Like

        public void Like(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string id)
        {
            // Example: id "5" gives ".../v2.2/5/likes?access_token=T", sent as a POST.
            var query = this.PostRequestUrl(id + "/likes", new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void GetLike(RequestCallback<FbEdge<FbLike>> callback, ErrorCallback errorCallback, string id)
        {
            // Uses the POST builder only to get a URL without fields or limit. The request itself
            // is a read.
            var query = this.PostRequestUrl(id + "/likes", new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.Request(callback, errorCallback, query);
        }

        public void Unlike(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string id)
        {
            // Same URL as Like, sent through DeleteRequest.
            var query = this.PostRequestUrl("/" + id + "/likes", new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        #endregion Like

        #region Comment

        public void SendComment(RequestCallback<FbComment> callback, ErrorCallback errorCallback, string id, string message)
        {
            // Form-style encoding. '+' is escaped first so that the '+' characters produced from
            // spaces survive. Example: "a+b c" becomes "a%2Bb+c". Other reserved characters are
            // left as they are.
            var newMessage = message.Replace("+", "%2B").Replace(' ', '+');
            var query = this.PostRequestUrl(id + "/comments?message="+ newMessage, new[] { message });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void RemoveComment(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string commentId)
        {
            // Removes a comment by id, with the same URL shape as DeleteFBPhoto.
            var query = this.PostRequestUrl(commentId, new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        #endregion Comment

        #region Search

        public void SearchUsers(RequestCallback<FbEdge<FbUser>> callback, ErrorCallback errorCallback, string query, string count = "10", string cursor = "0")
        {
            if (cursor == "0")
            {
                // The search parameters, including limit=count, are written into the query. The
                // escaped search text must not be null, or Uri.EscapeDataString throws.
                var request = this.GetRequestUrl("search?q=" + Uri.EscapeDataString(query) + "&type=user&limit=" + count + "&fields=id,name,picture,hometown", new string[] { });
                // Removing "?limit=25" leaves the builder's "&access_token=T" directly after the
                // search parameters.
                request = request.Replace("?limit=25", "");
                this.rqst.Request(callback, errorCallback, request);
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        public void SearchPages(RequestCallback<FbEdge<FbPage>> callback, ErrorCallback errorCallback, string query)
        {
            // Fixed page size of 10, with the default limit removed.
            var request = this.GetRequestUrl("search?q=" + Uri.EscapeDataString(query) + "&type=page&limit=10&fields=id,name,category,picture,description", new string[] { });
            request = request.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, request);
        }

        public void SearchEvents(RequestCallback<FbEdge<FbEvent>> callback, ErrorCallback errorCallback, string query, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                // The query already holds limit=10.
                var request = this.GetRequestUrl("search?q=" + Uri.EscapeDataString(query) + "&type=event&limit=10&fields=id,name,picture,description,location", new string[] { });
               
                if (!string.IsNullOrEmpty(count))
                {
                    // With a count, a second limit parameter is appended, so the URL then carries
                    // both limit=10 and limit=count.
                    request = request.Replace("?limit=25", "&limit=" + count );
                    this.rqst.Request(callback, errorCallback, request);
                }
                else
                {
                    request = request.Replace("?limit=25", "");
                    this.rqst.Request(callback, errorCallback, request);
                }
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        public void SearchGroups(RequestCallback<FbEdge<FbGroup>> callback, ErrorCallback errorCallback, string query, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                // Same count and cursor handling as SearchEvents, for groups.
                var request = this.GetRequestUrl("search?q=" + Uri.EscapeDataString(query) + "&type=group&limit=10&fields=id,name,icon,description", new string[] { });
                
                if (!string.IsNullOrEmpty(count))
                {
                    request = request.Replace("?limit=25", "&limit=" + count);
                    this.rqst.Request(callback, errorCallback, request);
                }
                else
                {
                    request = request.Replace("?limit=25", "");
                    this.rqst.Request(callback, errorCallback, request);
                }
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        public void SearchPlaces(RequestCallback<FbEdge<FbPage>> callback, ErrorCallback errorCallback, string[] searchInfo)
        {
            // searchInfo must hold at least two entries. An empty first entry is reported through
            // the error callback with no request sent.
            if (string.IsNullOrEmpty(searchInfo[0]))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            // The two entries are joined with a comma as the center value, with a fixed distance
            // of 10000 and a page size of 10.
            var request = this.GetRequestUrl("search?type=place&limit=10&center=" + searchInfo[0] + "," + searchInfo[1] + "&distance=10000", new string[] { });
            request = request.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, request);
        }

        #endregion Search

        #region PostWallInTime

        public void PostWallInTime(RequestCallback<FbEvent> callback, ErrorCallback errorCallback, string[] msgInfo)
        {
            // msgInfo[0] is the message, and an empty message is rejected before any URL is built.
            if (string.IsNullOrEmpty(msgInfo[0]))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            var query = string.Empty;

            // The entries map by position: [0] message, [1] date and, when three are given, [2]
            // object_attachment. Each value is escaped by the builder.
            if (msgInfo.Length == 3)
            {
                query = this.PostRequestUrl("me/feed?", new[] { "message", "date", "object_attachment" }, msgInfo);
            }
            else
            {
                query = this.PostRequestUrl("me/feed?", new[] { "message", "date" }, msgInfo);
            }

            this.rqst.PostRequest(callback, errorCallback, query);
        }

        #endregion PostWallInTime

        #region PostToFriendsWallInTime

        public void GetUserPictureById(RequestCallback<FbPicture> callback, ErrorCallback errorCallback, string pageId)
        {
            // Reads the picture edge with redirect=false. The query already has '?', so the
            // builder's "&access_token" fits.
            var query = this.PostRequestUrl(pageId + "/picture?redirect=false", new string[] { });
            this.rqst.Request(callback, errorCallback, query);
        }

        public void PostToFriendsWallInTime(RequestCallback<FbEvent> callback, ErrorCallback errorCallback, string[] msgInfo)
        {
            if (string.IsNullOrEmpty(msgInfo[0]))
            {
                errorCallback(new ArgumentNullException());
                return;
            }

            var query = string.Empty;

            // With three entries, msgInfo[2] is the target id and only message and date are sent.
            // Otherwise msgInfo[3] is the target, and entries 0 to 2 supply message, date and
            // object_attachment.
            if (msgInfo.Length == 3)
            {
                query = this.PostRequestUrl(msgInfo[2] + "/feed?", new[] { "message", "date" }, msgInfo);
            }
            else
            {
                query = this.PostRequestUrl(msgInfo[3] + "/feed?", new[] { "message", "date", "object_attachment" }, msgInfo);
            }

            this.rqst.PostRequest(callback, errorCallback, query);
        }

        #endregion PostToFriendsWallInTime

        #region Groups

        public void GetGroups(RequestCallback<FbEdge<FbGroup>> callback, ErrorCallback errorCallback)
        {
            // Lists the token owner's groups without the default limit.
            var query = this.GetRequestUrl("me/groups?fields=privacy,name,icon,cover,picture.height(600),administrator", new string[] { });
            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }


        /// <summary>
        /// Same cursor and count pattern as GetEventsMyPage, for a user's groups. userId defaults
        /// to "me" on the first page.
        /// </summary>
        public void GetGroups(RequestCallback<FbEdge<FbGroup>> callback, ErrorCallback errorCallback, string count = null, string userId = null, string cursor = "0")
        {
            if(cursor == "0")
            {
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "me";
                }

            if (!string.IsNullOrEmpty(count))
            { var query = this.GetRequestUrl(userId + "/groups?fields=privacy,name,icon,cover,picture.height(600),administrator", new string[] { });
                query = query.Replace("?limit=25", "&limit=" + count);
                this.rqst.Request(callback, errorCallback, query);
             }
            else
            { var query = this.GetRequestUrl(userId + "/groups?fields=privacy,name,icon,cover,picture.height(600),administrator", new string[] { });
                query = query.Replace("?limit=25", "");
                this.rqst.Request(callback, errorCallback, query);
            }
            }
          else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        public void CheckGroupAccess(RequestCallback<FbEdge<FbGroup>> callback, ErrorCallback errorCallback, string userId)
        {
            // Reads the group fields that describe the user's role in each group, with the limit
            // removed.
            var query = this.GetRequestUrl(userId + "/groups?fields=id,administrator,owner,parent", new string[] { });

            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion Groups

        #region FanPages

        public void GetFanPages(RequestCallback<FbEdge<FbPage>> callback, ErrorCallback errorCallback)
        {
            // Reads the likes field of the token owner's profile, with the limit removed.
            var query = this.GetRequestUrl("me/?fields=likes", new string[] { });
            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion FanPages

        #region Events

        /// <summary>
        /// count defaults to an empty string, so the first page has no limit unless a count is
        /// given. Other cursors are sent unchanged as the URL.
        /// </summary>
        public void GetEventsMyPage(RequestCallback<FbEdge<FbEvent>> callback, ErrorCallback errorCallback, string count = "", string cursor = "0")
        {
            if (cursor == "0")
            {
                if (!string.IsNullOrEmpty(count))
                {
                    var query = this.GetRequestUrl("me/events?fields=name,start_time,timezone,id,rsvp_status,cover", new string[] { });
                    query = query.Replace("?limit=25", "&limit=" + count);
                    this.rqst.Request(callback, errorCallback, query);
                }
                else
                {
                    var query = this.GetRequestUrl("me/events?fields=name,start_time,timezone,id,rsvp_status,cover", new string[] { });
                    query = query.Replace("?limit=25", "");
                    this.rqst.Request(callback, errorCallback, query);
                }
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        #endregion Events

        #region AppGroup

        public void GetAppGroups(RequestCallback<FbEdge<FbGroup>> callback, ErrorCallback errorCallback, string appId)
        {
            // Lists the token owner's groups filtered by the parent app id.
            var query = this.GetRequestUrl("/me/groups?parent=" + appId, new string[] { });
            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }

        public void GetIdProfile(RequestCallback<FbPage> callback, ErrorCallback errorCallback)
        {
            // Fetches only the token owner's id.
            var query = this.GetRequestUrl("me?fields=id", new string[] { });
            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }

        public void CreateGroup(RequestCallback<FbGroup> callback, ErrorCallback errorCallback, CCommunityPage createGroup, string administratorsId, string idApp = null)
        {
            // Falls back to APP_ID, so the group is created under that app when no id is passed.
            if (idApp == null)
            {
                idApp = APP_ID;
            }

            // The privacy value is "Open" or "Close", taken from IsOpenGroup. The name, admin id
            // and description are placed in the URL as given.
            var query = this.PostRequestUrl(idApp + "/groups?name=" + createGroup.Name + "&admin=" + administratorsId + "&privacy=" + (createGroup.Profile.IsOpenGroup ? "Open" : "Close") + "&description=" + createGroup.Profile.BIO, new string[] { });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void GetFeedByIdCommunity(RequestCallback<FbEdge<FbPost>> callback, ErrorCallback errorCallback, string id)
        {
            // Keeps the default limit, giving ".../id/feed?limit=25&access_token=T".
            var query = this.GetRequestUrl(id + "/feed", new string[] { });
            this.rqst.Request(callback, errorCallback, query);
        }

        #endregion AppGroup

      

        #region Event

        public void GetEventById(RequestCallback<FbEvent> callback, ErrorCallback errorCallback, string id)
        {
            // Reads a fixed set of event fields, with the default limit removed.
            var query = this.GetRequestUrl(id + "?fields=description,is_date_only,location,name,owner,privacy,start_time,timezone,updated_time,venue,id,picture", new string[] { });
            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }

        /// <summary>
        /// Paged attendees of an event. A null or empty count omits the limit. Other cursors are
        /// sent unchanged as the URL.
        /// </summary>
        public void GetEventMembers(RequestCallback<FbEdge<FbMembers>> callback, ErrorCallback errorCallback, string id, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                if (!string.IsNullOrEmpty(count))
                {
                    var query = this.GetRequestUrl(id + "/attending?fields=name,id,picture.height(600)", new string[] { });
                    query = query.Replace("?limit=25", "&limit=" + count);
                    this.rqst.Request(callback, errorCallback, query);
                }
                else
                {
                    var query = this.GetRequestUrl(id + "/attending?fields=name,id,picture.height(600)", new string[] { });
                    query = query.Replace("?limit=25", "");
                    this.rqst.Request(callback, errorCallback, query);
                }
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        /// <summary>
        /// Same as GetEventMembers, but against the /maybe edge.
        /// </summary>
        public void GetEventHesitatingMembers(RequestCallback<FbEdge<FbMembers>> callback, ErrorCallback errorCallback, string id, string count = null, string cursor = "0")
        {
            if (cursor == "0")
            {
                if (!string.IsNullOrEmpty(count))
                {
                    var query = this.GetRequestUrl(id + "/maybe?fields=name,id,picture.height(600)", new string[] { });
                    query = query.Replace("?limit=25", "&limit=" + count);
                    this.rqst.Request(callback, errorCallback, query);
                }
                else
                {
                    var query = this.GetRequestUrl(id + "/maybe?fields=name,id,picture.height(600)", new string[] { });
                    query = query.Replace("?limit=25", "");
                    this.rqst.Request(callback, errorCallback, query);
                }
            }
            else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        /// <summary>
        /// count defaults to "0", which is not empty, so the first page sends limit=0 unless the
        /// caller passes null or "".
        /// </summary>
        public void GetMembersGroup(RequestCallback<FbEdge<FbMembers>> callback, ErrorCallback errorCallback, string groupId, string cursor = "0", string count = "0")
        {
            if (cursor == "0")
            {
                if (!string.IsNullOrEmpty(count))
                {
                    var query = this.GetRequestUrl(groupId + "/members?fields=picture.height(600),name,administrator", new string[] { });
                    query = query.Replace("?limit=25", "&limit=" + count);
                    this.rqst.Request(callback, errorCallback, query);
                }
                else
                {
                    var query = this.GetRequestUrl(groupId + "/members?fields=picture.height(600),name,administrator", new string[] { });
                    query = query.Replace("?limit=25", "");
                    this.rqst.Request(callback, errorCallback, query);
                }
            }
                else
            {
                this.rqst.Request(callback, errorCallback, cursor);
            }
        }

        public void GetMembersEvent(RequestCallback<FbEdge<FbMembers>> callback, ErrorCallback errorCallback, string idEvent)
        {
            // Attendees with no fields specified and the default limit of 25.
            var query = this.GetRequestUrl(idEvent + "/attending", new string[] { });
            this.rqst.Request(callback, errorCallback, query);
        }

        public void DeleteMemberGroup(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idGroup, string userId)
        {
            // The member id travels in the query string of a DELETE to the group's members edge.
            var query = this.PostRequestUrl(idGroup + "/members?member=" + userId, new string[] { });
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        public void DeleteAppGroup(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idDeleteGroup, string appId)
        {
            // The path has no '?', so the token separator is fixed before the DELETE.
            var query = this.PostRequestUrl(appId + "/groups/" + idDeleteGroup, new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        public void InviteUser(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idGroup, string idUser, string idAdmin)
        {
            // The member and from ids are passed as query parameters on a POST to the members
            // edge.
            var query = this.PostRequestUrl(idGroup + "/members?member=" + idUser + "&from=" + idAdmin, new string[] { });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void PromoteAdmin(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idGroup, string idMember)
        {
            // The member id is part of the path, so the token separator is fixed before posting.
            var query = this.PostRequestUrl(idGroup + "/admins/" + idMember, new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void RemoveAdmin(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idGroup, string idMember)
        {
            // Unlike PromoteAdmin, the member goes in the query string as uid, so no '?' fix is
            // needed.
            var query = this.PostRequestUrl(idGroup + "/admins?uid=" + idMember, new string[] { });
            this.rqst.DeleteRequest(callback, errorCallback, query);
        }

        public void SetPhotoGroup(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idGroup, string coverUrl)
        {
            // The cover URL is escaped, and a null value throws before any request is sent.
            var query = this.PostRequestUrl(idGroup + "?cover_url=" + Uri.EscapeDataString(coverUrl), new string[] { });
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void GetDevelopersApplication(RequestCallback<FbEdge<FbRoles>> callback, ErrorCallback errorCallback, string appId)
        {
            // Lists the app's roles starting at offset 0, with no limit parameter.
            var query = this.GetRequestUrl(appId + "/roles?offset=0", new string[] { });
            query = query.Replace("?limit=25", "");
            this.rqst.Request(callback, errorCallback, query);
        }

        public void SubscribersToEvent(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idEvent)
        {
            // Posts to the event's attending edge on behalf of the token owner.
            var query = this.PostRequestUrl(idEvent + "/attending", new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.PostRequest(callback, errorCallback, query);
        }

        public void UnsubscribersToEvent(RequestCallback<FbResponce> callback, ErrorCallback errorCallback, string idEvent)
        {
            // Same as SubscribersToEvent, but posts to the declined edge.
            var query = this.PostRequestUrl(idEvent + "/declined", new string[] { });
            query = query.Replace("&access_token", "?access_token");
            this.rqst.PostRequest(callback, errorCallback, query);
        }


        #endregion Event


        #region Notifications

        public void GetNotifications(RequestCallback<FbEdge<FbPost>> callback, ErrorCallback errorCallback, string cursor = "0" , string count = null)
        {
        }

        #endregion Notifications
    }
}
