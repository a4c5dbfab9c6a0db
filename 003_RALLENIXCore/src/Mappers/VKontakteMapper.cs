using System;
using System.Collections.Generic;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Mappers
{
    public static class VKontakteMapper
    {
        public static GeneralPage MapToGeneralPage(VKUser user, bool isMyPage = false) { throw new NotImplementedException(); }
        public static List<GeneralPost> MapToGeneralPost(VKNewsFeed<VKWallPost> feed) { throw new NotImplementedException(); }
        public static GeneralComment MapToGeneralComment(VKComment comment, VKUser profile) { throw new NotImplementedException(); }
        public static GeneralComment MapToGeneralComment(VKComment comment, PageInfo myPageInfo) { throw new NotImplementedException(); }
        public static GeneralComment MapToGeneralComment(VKWallPost post, VKUser profile, VKGroup group) { throw new NotImplementedException(); }
        public static List<GeneralCommunity> MapToGeneralCommunityList(VKList<VKGroup> groups) { throw new NotImplementedException(); }
        public static List<GeneralCommunityMember> MapToGeneralCommunityMembers(List<VKUser> users) { throw new NotImplementedException(); }
        public static GeneralCommunityPage MapToGeneralCommunityPage(VKGroup group) { throw new NotImplementedException(); }
        public static List<GeneralFriend> MapToGeneralFriend(List<VKUser> users, bool isFriend, List<VKStatus> statuses = null) { throw new NotImplementedException(); }
        public static GeneralImage MapToGeneralImage(VKGroupPhoto photo) { throw new NotImplementedException(); }
        public static List<GeneralImageInfo> MapToGeneralImageInfo(List<VKPhoto> photos) { throw new NotImplementedException(); }
        public static List<GeneralImage> MapToImages(VKList<VKPhoto> photos) { throw new NotImplementedException(); }
        public static List<GeneralImageAlbum> MapToGeneralAlbum(this VKList<VKAlbum> albums) { throw new NotImplementedException(); }
        public static GeneralPage MapDialogsToGeneralPage(VKDialogs dialogs, string sourceNetworkId) { throw new NotImplementedException(); }
        public static GeneralPage MapMessagesToGeneralPage(VKHistoryDialog history, string sourceNetworkId) { throw new NotImplementedException(); }
        public static GeneralNotificationInfo MapNotificationToGeneralNotificationInfo(VKNotification notification, VKItem item) { throw new NotImplementedException(); }
    }
}
