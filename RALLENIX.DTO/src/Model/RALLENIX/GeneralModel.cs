using RALLENIX.DTO.Mongo;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.RALLENIX
{
    public class GeneralPage : CPage
    {
        public bool IsMyPage;

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        public List<GeneralPost> Wall { get; set; }

        public List<GeneralCommunity> Community { get; set; }

        public List<GeneralDialogInfo> Dialog { get; set; }

        public GeneralSetting Setting { get; set; }

        public List<GeneralImageAlbum> ImageAlbum { get; set; }

        public string AccountId { get; set; }

        public List<GeneralPost> Bookmark { get; set; }

        public List<GeneralPost> News { get; set; }

        public List<GeneralFriend> Friend { get; set; }

        public List<GeneralNotificationInfo> Notifications { get; set; }

        public string Category { get; set; }

        public bool IsAppGroup { get; set; }

        public virtual string Cover  { get; set; }

        public virtual string Role { get; set; }
        public string Deactivated { get; set; }
        public List<LoadInfo> LoadInfo { get; set; }
        public List<GeneralDialog> FullDialogs { get; set; }
        public GeneralProfile Profile { get; set; }
        public List<string> SearchHistory { get; set; }
		//Проверка окончания регистрации
		public bool IsFirstRegistrationComplete { get; set; }
    }

    public class GeneralProfile : Profile
    {
        public string Name { get; set; }
        public string Username { get; set; }
        public System.DateTime CreateDate { get; set; }
        public System.DateTime ChangeDate { get; set; }
        public bool IsOpenWall { get; set; }
        public bool IsCanPost { get; set; }
        public bool IsCanSeeAllPosts { get; set; }
        public bool IsCanSeeAudio { get; set; }
        public bool IsCanWritePrivateMessage { get; set; }
        public bool IsCanSendFriendRequest { get; set; }
        public string FriendState { get; set; }
        public bool IsFriend { get; set; }
        public bool IsSubscriber { get; set; }
        public bool IsRequest { get; set; }
    }

    public class GeneralDialogInfo : DialogInfo
    {
        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        /// <summary>
        /// ID диалога в сети
        /// </summary>
        public string SourceNetworkId { get; set; }

        private bool _hasUnread;

        /// <summary>
        /// Есть непрочитанные сообщения
        /// </summary>
        public bool HasUnread
        {
            get { return _hasUnread; }
            set { _hasUnread = value; }
        }
    }

    public class GeneralSetting : Setting
    {
        public byte[] HmmValue { get; set; }

        public string SignatureValue { get; set; }

        public bool UseSignatureLogin { get; set; }
		//Отправлять в спам.Используется для транспортных сообщений
		public bool IsSendInFilter { get; set; }
    }

    public class GeneralImage : CImage
    {
        public PhotoCommentsInfo CommentInfos { get; set; }

        /// <summary>
        /// Признак того, что изображение загружено пользователем
        /// </summary>
        public bool IsMyImage { get; set; }

        /// <summary>
        /// Лайкнуто ли текущим пользователем
        /// </summary>
        public bool IsLiked { get; set; }

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        public bool IsCensored { get; set; }
        
        public virtual List<GeneralComment> CommentList { get; set; }
    }
    public class GeneralVideo : CVideo
    {
        public bool IsCensored { get; set; }
    }

    public class GeneralDialog : CDialog
    {
        public List<GeneralMessage> DialogMessageList { get; set; }

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }
    }

    public class GeneralPost : CPost
    {
        public string Type { get; set; }

        public string PostType { get; set; }
        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Populate)]
        [System.ComponentModel.DefaultValue("RALLENIX")]
        public string NetworkType { get; set; }

        public bool IsLiked { get; set; }

        /// <summary>
        /// Ид аккаунта
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Сообщение опроса
        /// </summary>
        public string Story { get; set; }

        /// <summary>
        /// Видео загруженное в Flash
        /// </summary>
        public bool FlashVideo { get; set; }

        /// <summary>
        /// Находится в закладках
        /// </summary>
        public bool IsBookmark { get; set; }

        /// <summary>
        /// ЗПриложение: Время начала события
        /// </summary>
        public string StartTime { get; set; }

        public bool IsRepost { get; set; }

        public int FavoriteCount { get; set; }

        public int RepostCount { get; set; }

        public virtual KeyValuePair<string, LoadInfo> CommentsLoadInfo { get; set; }
        
        public List<UserMention> UserMentions { get; set; }

        public List<GeneralComment> CommentList { get; set; }

        public bool IsDeleted { get; set; }

		public bool isFromRallenixAplication { get; set; }

		/// <summary>
		/// Можно ли добавлять комментарии
		/// </summary>
		public bool CanBeCommented { get; set; }

    }

    public class GeneralComment : Comment
    {
        public bool IsLiked { get; set; }
        public string PostId { get; set; }
        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }
    }

    #region База.Общие классы с небольшими добавлениями.
    public class Cover
    {
        /// <summary>
        /// Идентификатор фотографии
        /// </summary>
        public string cover_id { get; set; }

        /// <summary>
        /// Отступ по ширине
        /// </summary>
        public int offset_x { get; set; }

        /// <summary>
        /// Отступ по высоте
        /// </summary>
        public int offset_y { get; set; }

        /// <summary>
        /// Ссылка на фотографию
        /// </summary>
        public string source { get; set; }
    }

    public class GeneralFriend : Friend  
    {
        public string AccountId { get; set; }

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }
    }

    public class GeneralAccount : Account
    {

    }
    public class GeneralOpinion : Opinion
    {

    }
    public class GeneralAddress : Address
    {

    }

    public class GeneralImageAlbum : ImageAlbum  
    {
        /// <summary>
        /// Ид аккаунта
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Значение, определяющее тип альбома
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }
    }
    public class GeneralVideoAlbum : VideoAlbum
    {

    }
    public class GeneralMessage : Message
    {
        public string PageId { get; set; }

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        /// <summary>
        /// Является ли сообщение собственным
        /// </summary>
        public bool IsMyMessage { get; set; }

        public string AccountId { get; set; }
    }

    public class GeneralCommunity : Community  
    {
        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        public string AccountId { get; set; }
    }

    public class GeneralAttachment : Attachment
    {
        
    }
    public class GeneralPageInfo : PageInfo
    {
        public string NetworkType { get; set; }
        
    }
    public class GeneralImageInfo : ImageInfo
    {
        /// <summary>
        /// Ид аккаунта
        /// </summary>
        public string AccountId { get; set; }
    }
    public class GeneralVideoInfo : VideoInfo
    {
        
    }
    public class GeneralRelationship : Relationship
    {
        
    }
    public class GeneralDeferredMessage : DeferredMessage
    {
        
    }
    public class GeneralBookmark : Bookmark
    {
        
    }
    public class GeneralAccountFilter : AccountFilter
    {
        
    }

    /// <summary>
    /// Описывает страницу сообщества
    /// </summary>
    public class GeneralCommunityPage : CCommunityPage
    {
        /// <summary>
        /// Признак того, что это приложение группа
        /// </summary>
        public bool IsAppGroup { get; set; }

        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        /// <summary>
        /// Является ли текущий пользователь администратором сообщества
        /// </summary>
        public bool IsAdministrator { get; set; }

        /// <summary>
        /// Является ли текущий пользователь создателем сообщества
        /// </summary>
        public bool IsGroupCreator { get; set; }

        private bool _isGroupMember;
        /// <summary>
        /// Является ли текущий пользователь участником этого сообщества
        /// </summary>
        public bool IsGroupMember
        {
            get
            {
                return _isGroupMember;
            }
            set { _isGroupMember = value; }
        }

        /// <summary>
        /// Ид аккаунта
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Альбомы фотографий
        /// </summary>
        public List<GeneralImageAlbum> ImageAlbum { get; set; }
    }

    /// <summary>
    /// Описывает участника группы
    /// </summary>
    public class GeneralCommunityMember : CommunityMember
    {
        /// <summary>
        /// Тип сети (RALLENIX, Facebook, Twitter)
        /// </summary>
        public string NetworkType { get; set; }

        public string AccountId { get; set; }

        public bool IsMe { get; set; }
    }

    public class UserMention
    {
        public string UserId { get; set; }
        
        public List<int> Indices { get; set; }
        
        public string Name { get; set; }
        
        public string ScreenName { get; set; }
    }

    public class GeneralCountry : CCountry
    {

    }

	#endregion
}
