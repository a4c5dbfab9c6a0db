/*
 * Holds the strings, numbers and enums that the shared data objects are filled with and compared
 * against. They cover network names, attachment type keys, chat action names, group membership and
 * role labels, relationship labels, search option sets, screen argument keys, hub names, costs and
 * community menu labels. Every value is a compile-time const or an enum member, so C# copies it
 * into each calling assembly at build time, and changing one means rebuilding the callers.
 */
using System;
using System.Linq;

namespace RALLENIX.DTO
{
    /// <summary>
    /// A non-static class that holds only consts and nested types; related values are grouped in
    /// nested classes and reached through them, as in Constants.Sex.Male or
    /// Constants.Cost.ShareFriend.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// PHOTO and ATTACHMENT_PHOTO both hold "photo", so a string comparison cannot tell which
        /// of the two constants a value came from.
        /// </summary>
        public const string PHOTO = "photo";
        public const string isUser = "User";
        public const string ChatBot = "Bot";
        /// <summary>
        /// Network names are matched as exact, case-sensitive strings, and RALLENIX is listed beside the
        /// outside networks, the same set Account.NetworkType is noted to hold.
        /// </summary>
        public const string RALLENIX = "RALLENIX";
        public const string FACEBOOK = "Facebook";
        public const string TWITTER = "Twitter";
        public const string VKONTAKTE = "VKontakte";
        public const string LINKEDIN = "LinkedIn";
      
        //AttachmentTypes
        public const string ATTACHMENT_PHOTO = "photo";
        public const string ATTACHMENT_POSTED_PHOTO = "posted_photo";
        public const string ATTACHMENT_VIDEO = "video";
        public const string ATTACHMENT_AUDIO = "audio";
        public const string ATTACHMENT_DOC = "doc";
        public const string ATTACHMENT_GRAFFITI = "graffiti";
        public const string ATTACHMENT_LINK = "link";
        public const string ATTACHMENT_NOTE = "note";
        public const string ATTACHMENT_APP = "app";
        public const string ATTACHMENT_POLL = "poll";
        public const string ATTACHMENT_PAGE = "page";
        public const string ATTACHMENT_ALBUM = "album";
        public const string ATTACHMENT_PHOTOS_LIST = "photos_list";
        public const string ATTACHMENT_STICKER = "sticker";

        //Action Message Constants
        public static class ActionMessage
        {
            /// <summary>
            /// Chat action names are lowercase snake_case and are matched exactly, so a value that
            /// differs only in case or separator matches none of them.
            /// </summary>
            public const string ChatPhotoUpdate = "chat_photo_update";
            public const string ChatPhotoRemove = "chat_photo_remove";
            public const string ChatCreate = "chat_create";
            public const string ChatTitleUpdate = "chat_title_update";
            // member (from_id) has been invited, member (member_id, email_or_phone) if contact has been added
            public const string ChatInviteUser = "chat_invite_user";
            // member (from_id) has left or been kicked from chat, member (member_id) if that person left or was kicked
            public const string ChatKickUser = "chat_kick_user";
        }
        //Group Инвайт Public\Open\Private
        public const string Member = "Member";
        /// <summary>
        /// Several of these labels contain spaces and capitals, such as "Going to event", and must
        /// be compared with that exact text.
        /// </summary>
        public const string Subscriber = "Subscriber";
        public const string Invited = "Invited";
        public const string GoingtoEvent = "Going to event";
        public const string MaybeToEvent = "Maybe going to event";
        public const string NotGoingToEvent = "Not going to event";

        //Роли для группы
        public const string Administrator = "Administrator";
        public const string Editor = "Editor";
        public const string Moderator = "Moderator";
        public const string GroupCreator = "Group Creator";

        //Заявки
        public const string Request = "Request";

        //Follower
        public const string Follower = "Follower";

        //IsFriend
        public const string isFriend = "Friend";
      
      
        //Отношения
        public const string isFollower = "Follower";
        /// <summary>
        /// isFollower, isRequest and isSubscriber share their text with Follower, Request and
        /// Subscriber, so a stored value matches either constant of each pair.
        /// </summary>
        public const string isRequest = "Request";
        public const string isForeign = "Foreign";
        public const string isSubscriber = "Subscriber";
        public const string isIFollow = "IFollow";
      
        //Типы коллекции
        public enum CollectionType
        {
            /// <summary>
            /// The members take implicit numbers in declaration order: CPage is 0, CCommunityPage
            /// is 1 and Unknown is 2. Any stored or sent number depends on this order, and the
            /// first two names mirror the CPage and CCommunityPage record classes.
            /// </summary>
            CPage,
            CCommunityPage,
            Unknown
        }

        public const string isCompany = "Company";
        public const string isPage = "Page";

        public static class Opinion
        {
            public const string Like = "Like";
            public const string Dislike = "Dislike";
        }

        public static class Sex
        {
            /// <summary>
            /// The sex codes are digit strings, not numbers, so they must be compared as strings;
            /// Any is "0".
            /// </summary>
            public const string Male = "2";
            public const string Female = "1";
            public const string Any = "0";
        }

        public const string AddressOfClient = "localhost:30073";
      
        //Состояние онлайн
        public static class OnlineType
        {
            public const string Online = "Online";
            public const string Android = "Android";
            public const string Apple = "Apple";
            public const string Mobile = "Mobile";
        }

        //Виды профилей
        public static class CommunityType
        {
            /// <summary>
            /// CCommunityPage.CommunityType is noted to hold Group, Event or Page, and this set
            /// adds Public.
            /// </summary>
            public const string Group = "Group";
            public const string Event = "Event";
            public const string Page = "Page";
            public const string Public = "Public";
        }

        //Типы приватности группы
        public static class CommunityPrivacy
        {
            public const string Open = "Open";
            public const string Closed = "Closed";
            public const string Private = "Private";
        }

        //Виды страниц
        public static class SearchAttributes
        {
            public const string UserSearch = "User";
            public const string TweetSearch = "Tweet";
            public const string EventSearch = "Event";
            public const string GroupSearch = "Group";
            public const string CompanySearch = "Company";
            public const string ImageSearch = "Image";
            public const string AllSearch = "All";
            /// <summary>
            /// Each search attribute enum numbers its members from 0 in declaration order, so Query
            /// is 0 in all of them, and inserting a member shifts the numbers of every member after
            /// it.
            /// </summary>
            public enum UsersSearchAtributes
            {
                Query,
                Gender,
                AgeFrom,
                AgeTo,
                Country,
                CountryId,
                City,
                CityId,
                School,
                HighSchool,
                Job,
                PoliticalViews,
                ReligiousViews,
                Status,
                BirthDay,
                BirthMonth,
                BirthYear,
                Company,
                Interests,
                Religion,
                Longitude,
                Latitude
            }
            public enum GroupsSearchAtributes
            {
                Query,
                Country,
                CountryId,
                City,
                CityId,
                Privacy
            }
            public enum EventSearchAtributes
            {
                Query,
                Country,
                CountryId,
                City,
                CityId,
                StartDate,
                EndDate,
                Privacy
            }
            public enum CompaniesSearchAtributes
            {
                Query
            }
            public enum TweetsSearchAtributes
            {
                Query,
                Language,
                Latitude,
                Longitude,
                Location
            }
            public enum ImagesSearchAtributes
            {
                Query
            }
        }

        public static class FragmentArgumentsKeys
        {
            /// <summary>
            /// These are key names for an argument bag, so the code that writes an argument and the
            /// code that reads it must use the same constant.
            /// </summary>
            public const string PAGE_INDEX = "pageIndex";
            public const string ID = "id";
            public const string TYPE = "type";
            public const string ACCOUNT = "account";
        }

        public static class LinkedInPostVisibility
        {
            /// <summary>
            /// The visibility values are lowercase and, for CONNECTIONS_ONLY, hyphenated, and must
            /// be sent exactly as written.
            /// </summary>
            public const string ANYONE = "anyone";
            public const string CONNECTIONS_ONLY = "connections-only";
        }

        /// <summary>
        /// Hubs is a plain class rather than a static one, but it holds only consts, so it is used
        /// the same way, as in Constants.Hubs.GlobalHub.
        /// </summary>
        public class Hubs

        {
            public const string GlobalHub = "Global";
            public const string DialogHub = "Dialog";
            public const string WallHub = "Wall";
        }

        public static class Cost
        {
            /// <summary>
            /// Costs are plain int amounts. A message to a human (5) costs five times a message to
            /// a bot (1), and sharing with a friend (200) costs twice as much as installing the app
            /// or logging in via Google (100).
            /// </summary>
            public const int InstallApp = 100;
            public const int LoginViaGoogle = 100;
            public const int ShareFriend = 200;
            public const int MessageToBot = 1;
            public const int MessageToHuman = 5;
        }

        /// <summary>
        /// Inside Constants the name Exception refers to this nested class, so code within
        /// Constants must write System.Exception to mean the framework type.
        /// </summary>
        public static class Exception
        {
            public const string ServerUnavailable = "Server unavailable.";
        }

        public const string STATUS = "status";

        //Виды приглашений в группу
        public const string JoinCommunity = "Join community";
        /// <summary>
        /// These community action labels read as menu text, with spaces and capitals, and are
        /// compared by their exact text.
        /// </summary>
        public const string LeaveCommunity = "Leave community";
        public const string EditCommunityInformation = "Edit community information";
        public const string OpenInBrowser = "Open in browser";
        public const string DeleteCommunity = "Delete community";
        public const string CommunityManagement = "Community management";
        public const string CreateNewAlbum = "Create new album";
        public const string Members = "Members";
        public const string SubmitNews = "Submit News";
        public const string Contacts = "Contacts";
    }
}
