/*
 * Defines EventArgs subclasses that carry payloads for events about new messages and dialogs,
 * friend requests and cancellations, recipient and account selection, posts, enable state, search
 * and coordinates. Each class only holds public settable properties, with no validation or logic,
 * so handlers receive exactly what the raiser assigned.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.MobileCore
{
//message args events
	    #region MessageListener Events

    public class NewMessageNotificationArgs : EventArgs
    {
        public string DialogId { get; set; }

        public string Data { get; set; }

    }

    public class NewDialogNotificationArgs : EventArgs
    {
        public string Id { get; set; }

        public string MessageText { get; set; }

        public string SenderName { get; set; }

        public string SenderPic { get; set; }

    }

    /// <summary>
    /// Carries the Message object together with separate page, account and dialog ids; nothing here
    /// checks that they belong together.
    /// </summary>
    public class AddingNewMessageToPageArgs : EventArgs
    {
        public Message Message { get; set; }

        public string PageId { get; set; }

        public string AccountId { get; set; }

        public string Picture { get; set; }

        public string SenderName { get; set; }

        public string DialogId { get; set; }
    }
    #endregion

    public class NewFriendRequestArgs : EventArgs
    {
        public string FollowerId { get; set; }

        public string FollowerName { get; set; }

        public string FollowerPicture { get; set; }

        public string MyPageId { get; set; }
    }

    public class CancelFriendRequestArgs : EventArgs
    {
        public string FollowerId { get; set; }

        public string MyPageId { get; set; }
    }

    /// <summary>
    /// Data is held as a plain string; nothing here parses or validates it.
    /// </summary>
    public class JsonStringEventArgs : EventArgs
    {
        public string Data { get; set; }
    }

    public class AddRecipientEventArgs : EventArgs
    {
        public GeneralFriend Friend { get; set; }
    }

    public class SelectAccountEventArgs : EventArgs
    {
        public Account Account { get; set; }
    }

    public class SelectAccountsEventArgs : EventArgs
    {
        public List<Account> Accounts { get; set; }
    }

    public class ActionWithPostEventArgs : EventArgs
    {
        public GeneralPost Post { get; set; }
    }

    public class EnableChangedEventArgs : EventArgs
    {
        public bool IsEnable { get; set; }
    }


    public class CreatePostsEventArgs : EventArgs
    {
        public List<GeneralPost> Posts { get; set; }
    }

    /// <summary>
    /// isGeo and isTag are independent bools, so both can be true or both false; nothing here makes
    /// them exclusive.
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        public string Query { get; set; }
        public bool isGeo { get; set; }
        public bool isTag { get; set; }
    }

    /// <summary>
    /// Plain doubles with no range checks, so any value, including one outside valid latitude or
    /// longitude bounds, passes through unchanged.
    /// </summary>
    public class CoordinatesEventArgs : EventArgs
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }
}
