/*
 * Defines the stored record types, each deriving from Collection and so carrying a string _id.
 * CPage is the page record and gathers most of what belongs to a page: profile, linked network
 * accounts, friends, albums, communities, dialogs, walls, settings and coin balance. Posts,
 * images, audio and video are records of their own that point back to the owning page through a
 * string PageId and name their author through a PageInfo. CCommunityPage plays the same role for
 * communities, with members, walls, albums and admin roles. Smaller types such as Friend, Account,
 * Profile and Setting sit inside these records as single values or lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RALLENIX.DTO.Model;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.VKontakte;

namespace RALLENIX.DTO.Mongo
{
    /// <summary>
    /// The base of every record type here; _id is its only member, so code that handles records
    /// generically can rely on nothing else.
    /// </summary>
    public class Collection
    {
        public string _id { get; set; }

    }

    /// <summary>
    /// The lists and sub-objects of a page are plain auto-properties with no initializers, so each
    /// one is null until assigned, and readers must check before iterating.
    /// </summary>
    public class CPage : Collection

    {
        #region IODATA
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Gender { get; set; }

        public string FullName { get; set; }

        //Phone для Модераторов
        public string PhoneNumber { get; set; }

        //Пароль от RALLENIX
        public string Password { get; set; }

        //Email для модераоров
        public string Email { get; set; }

        //AvatarId
        public string AvatarId { get; set; }

        public string AvatarUrl { get; set; }

        //PageType Can be User, RALLENIX, Moderator, Group, Company
        public string PageType { get; set; }

        public string PageInfoId { get; set; }

        public string Status { get; set; }

        public bool IsFromGoogle { get; set; }

        //Для пользователя массив регистраций устройств. Для Модератора - группы, куда у него доступ на модерацию
        public List<Device> Devices { get; set; }

        //Time когда пользователь запросил удаление
        public DateTime? DeleteDate { get; set; }

        //Список друзей пользователя, у которых есть аккаунт в RALLENIX
        public List<Friend> Friend { get; set; }

        //Список аккаунтов социалок, привязанных к этой странице
        public List<Account> Account { get; set; }

        //Список оценок сообщений 
        public List<Opinion> Opinion { get; set; }

        /// <summary>
        /// Profile is a record type of its own, deriving from Collection, so the embedded profile
        /// also has its own _id.
        /// </summary>
        public Profile Profile { get; set; }
        public List<PageInfo> BlackList { get; set; }

        //Закладки
        public List<Bookmark> Bookmark { get; set; }

        //Список фильтров для пользователя
        public List<AccountFilter> AccountFilter { get; set; }

        //Настройка
        public Setting Setting { get; set; }
        public List<ImageAlbum> ImageAlbum { get; set; }


        #endregion

        public List<CommunityMember> CommunityMembers { get; set; }

        //Список видеооальбом
        public List<VideoAlbum> VideoAlbum { get; set; }

        public List<AudioAlbum> AudioAlbum { get; set; }
        
        public List<Community> Community { get; set; }

        /// <summary>
        /// Dialog and Wall hold DialogInfo and WallInfo entries, not the CDialog records
        /// themselves.
        /// </summary>
        public List<DialogInfo> Dialog { get; set; }

        public List<WallInfo> Wall { get; set; }

        public List<Relationship> Relationship { get; set; }

        public List<DeferredMessage> DeferredMessage { get; set; }

        public List<PageTagInfo> Tags { get; set; } 

        //Список оценок сообщений 
        public List<TagInfo> Censure { get; set; }

        //Список входящих перечисленных обозначается просто флагом "PageOwner"
        public List<NotificationInfo> Notifications { get; set; }

        public List<AutoAnswerInfo> AutoAnswer { get; set; }
        public string Cover { get; set; }


        #region System

        public bool IsRegistrationPassed { get; set; }

        //not in use
        public bool IsBanned { get; set; }

        //not in use
        public RegistrationStateEnum RegistrationState { get; set; }

        /// <summary>
        /// Coins is held as a plain int, and this class sets no limits on it.
        /// </summary>
        public int Coins { get; set; }

        public List<string> BoughtStickers { get; set; }

        #endregion
    }

    public class CPost : Collection

    {
        public string Title { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// CreateDate is virtual in CPost, CImage, CAudio and CVideo, so a subclass may replace its
        /// getter and setter.
        /// </summary>
        public virtual DateTime CreateDate { get; set; }

        //Автор поста
        public PageInfo PageInfo { get; set; }

        //Который владеет постом (кто разместил на своей стене)
        public string PageId { get; set; }

        /// <summary>
        /// LikeCount and CommentCount are stored apart from the Like and CommentList lists, so they
        /// can differ from the list lengths, for example when CommentList is null for comments that
        /// come from the networks.
        /// </summary>
        public int LikeCount { get; set; }

        public List<Tag> Tags { get; set; }

        public List<Like> Like { get; set; }

        public int CommentCount { get; set; }

        //null в случае коментариев из соцсетей, или у свежеопубликованного поста
        public List<Comment> CommentList { get; set; }

        public List<Attachment> Attachment { get; set; }

        //не null - если пост был премещён из другого поста - Репост(аналог полной копии поста, залитого ниже)
        public Repost Repost { get; set; }

        public List<RepostInfo> UserReposts { get; set; }

        public ExternalPosts ExternalPosts { get; set; }

        //если не null то это donews а массив содержит все репоформленные donews, для страницы осн
        public List<NewsOpinion> NewsOpinions { get; set; }

        //не null - для posted_photo
        public Geo Location { get; set; }     

        //флаг, как тут обрабатывать прочитанность для новостей не понятно
        public Boolean IsRead { get; set; }

        public Boolean ShowAsNews { get; set; }

        public bool IsCensored { get; set; }

        public bool IsBanned { get; set; }
    }

    public class CImage : Collection
    {
        #region IOData

        public string Title { get; set; }

        public string Description { get; set; }

        public string url { get; set; }

        public string urlSmall { get; set; }

        public virtual DateTime CreateDate { get; set; }

        //Автор поста
        public PageInfo PageInfo { get; set; }
        //Страница пользователя

        public string PageId { get; set; }

        public int LikeCount { get; set; }

        /// <summary>
        /// Tags here is a list of TagInfo, while CPost uses Tag and CAudio and CVideo use plain
        /// strings, so code written for one type's tags does not fit the others unchanged.
        /// </summary>
        public List<TagInfo> Tags { get; set; }

        public List<Like> Like { get; set; }

        public int CommentCount { get; set; }

        //Последние два коментария только, не весь массив(для 100% не используется)
        public virtual List<Comment> CommentList { get; set; }

        //ID альбома, в котором лежит фотография
        public string AlbumId { get; set; }

        #endregion
    }

    public class CAudio : Collection
    {
        public string Artist { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public virtual DateTime CreateDate { get; set; }

        //Автор поста
        public PageInfo PageInfo { get; set; }

        //Который владеет постом (кто разместил на своей стене)
        public string PageId { get; set; }

        public int LikeCount { get; set; }

        public List<string> TagList { get; set; }

        public List<Like> Like { get; set; }

        public int CommentCount { get; set; }

        //Последние два коментария только, не весь массив
        public List<Comment> CommentList { get; set; }
    }
    public class CVideo : Collection
    {
        public string Title { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public virtual DateTime CreateDate { get; set; }

        //Автор поста
        public PageInfo PageInfo { get; set; }

        //Который владеет постом (кто разместил на своей стене)
        public string PageId { get; set; }

        public int LikeCount { get; set; }

        public List<string> TagList { get; set; }

        public List<Like> Like { get; set; }

        public int CommentCount { get; set; }

        //Последние два коментария только, не весь массив(для 100% не используется)
        public List<Comment> CommentList { get; set; }
    }
    /// <summary>
    /// Keeps a dialog's participants and its whole message list together in a single record.
    /// </summary>
    public class CDialog : Collection
    {
        public List<PageInfo> Patricipants { get; set; }

        public List<Message> DialogMessageList { get; set; }
    }
    public class CPageInfo : Collection
    {
        public string PageId { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }
    }
    public class CCommunityPage : Collection
    {
        public string AvatarUrl { get; set; }

        public string CoverUrl { get; set; }

        //"Group", "Event", "Page"
        public string CommunityType { get; set; }

        //Для RALLENIX групп уровня Homies, ExtendedCircle, Everybody
        public string CommunitySubType { get; set; }

        public string PageInfoId { get; set; }

        public string Name { get; set; }

        public List<CommunityMember> CommunityMembers { get; set; }

        public List<WallInfo> Wall { get; set; }

        public List<ImageAlbum> ImageAlbum { get; set; }

        /// <summary>
        /// Profile is a CommunityProfile, not the Profile type used by CPage, so community details
        /// and personal details are kept in different shapes.
        /// </summary>
        public CommunityProfile Profile { get; set; }
        /// <summary>
        /// The event times are non-nullable, so a community that is not an event holds
        /// DateTime.MinValue in both unless they are set.
        /// </summary>
        public DateTime StartEventTime { get; set; }
        public DateTime EndEventTime { get; set; }
        public List<Topic> Topics { get; set; }
        public List<SubCommunity> Subcommunities { get; set; }

        public bool IsBanned { get; set; }
        public List<AdminCommunityRole> AdminRoles { get; set; }
        public int Cost { get; set; }
    }

    public class CClient : Collection
    {
        //панель разработчика
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string RedirectUrl { get; set; }

        //не пользуемся
        public List<ApplicationPermission> Scope { get; set; }

        //FaceBook....  не пользуемся
        public string Type { get; set; }

        //панель разработчика
        public bool IsForeign { get; set; }

        //панель разработчика
        public string Name { get; set; }

        public bool IsActive { get; set; }

        public string GroupId { get; set; }

        public string AppleSertificatePath { get; set; }

        public string GoogleAppId { get; set; }

        public string GoogleSenderId { get; set; }
    }

    public class CCountry : Collection
    {
        public string ISO { get; set; }

        public string Name { get; set; }

        public string VkCountryId { get; set; }
    }


    /// <summary>
    /// GcmRegistrationIds here is a list of Device, while Setting.GcmRegistrationIds is a list of
    /// GcmRegistration, so the two same-named lists cannot be assigned to each other.
    /// </summary>
    public class CNotification : Collection
    {
        public string Hub { get; set; }

        public string MethodName { get; set; }

        public List<string> Recipients { get; set; }

        public List<string> Params { get; set; }

        public DateTime CreatedAt { get; set; }

        //Кому отправляем, если используется AndroidApp
        public NotificationMessage PushMessage { get; set; }

        //Коду отпрываляем если используется чисто гугл
        public List<Device> GcmRegistrationIds { get; set; }
    }

    public class COnline : Collection
    {
        public string Online { get; set; }
    }

    //Класс возвращается при запросе списка друзей, лайков, комментариев
    public class Friend : Collection
    {
        /// <summary>
        /// The IsConfirmed flag below is three-state:
        /// GeneralPageSearchedPage.MapRALLENIXPagesToSearchedPages reads true as friend, false as
        /// request and null as subscriber.
        /// </summary>
        public PageInfo PageInfo { get; set; }

        //пока не пользуемся
        public bool? IsConfirmed { get; set; }

        //подтвержден или нет
        public bool? IsRead { get; set; }

        public Relationship Relationship { get; set; }
    }

    public class Account : Collection
    {
        /// <summary>
        /// Token, TokenSecret, SourceNetworkId, Name and DieTime are virtual, so a subclass may
        /// override them, while NetworkType and AvatarUrl are not virtual.
        /// </summary>
        public virtual string Token { get; set; }

        public virtual string TokenSecret { get; set; }

        //RALLENIX, VKontakte, Twitter, Facebook.....(GD Constanta.RALLENIX)
        public virtual string SourceNetworkId { get; set; }

        //RALLENIX, VKontakte, Twitter, Facebook.....(GD Constanta.RALLENIX)
        public string NetworkType { get; set; }

        public string AvatarUrl { get; set; }

        //Имя пользователя в соцсети(GD Constanta.RALLENIX)
        public virtual string Name { get; set; }

        //Время, когда етот аккаунт был привязан к текущей странице
        public virtual DateTime DieTime { get; set; }
    }

    public class Opinion : Collection
    {
        public string Text { get; set; }

        /// <summary>
        /// LikeCount and DisLikeCount are counters stored beside PageList, and this class does not
        /// derive them from it.
        /// </summary>
        public int LikeCount { get; set; }

        public int DisLikeCount { get; set; }

        public List<OpinionPageInfo> PageList { get; set; }
    }

    public class Profile : Collection
    {
        public string AboutMyself { get; set; }

        public string Website { get; set; }

        public string BIO { get; set; }

        /// <summary>
        /// BirthDay is non-nullable, so an unknown birthday reads as DateTime.MinValue.
        /// </summary>
        public DateTime BirthDay { get; set; }

        public List<Address> Address { get; set; }

        //Пол пользователя
        public string Gender { get; set; }

        public List<Job> Job { get; set; }

        public List<HighSchool> HighSchool { get; set; }

        public List<School> School { get; set; }

        public string Politics { get; set; }

        public string Religion { get; set; }

        //Skype пользователя
        public string Skype { get; set; }

        //Состояние онлайн
        public string Online { get; set; }

        public List<UserMonetaryPolicy> UserMonetaryPolicy { get; set; }
    }

    //Множество подгрупп сообщества
    public class CommunityProfile : Collection
    {
        public string BIO { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }

        public string Website { get; set; }

        public string City { get; set; }
        public string Country { get; set; }

        //Может ли каждый зарегистрированный пользователь вступать в группу
        public bool IsOpenGroup { get; set; }

        //Флаг, закрытая группа или нет. Если группа закрытая, посты в ней видны только участникам
        public bool IsPrivate { get; set; }

        //Флаг, может ли пользователь размещать посты в группе исли он не модератор и не администратор
        public bool CanPost { get; set; }

        /// <summary>
        /// Each MonetaryPolicy entry pairs a community action with a condition and an award, all
        /// three set through its constructor.
        /// </summary>
        public List<MonetaryPolicy> MonetaryPolicy { get; set; }

        public bool IsAdsShown { get; set; }
    }

    /// <summary>
    /// Unlike the record types, this class does not derive from Collection and has no _id, and
    /// neither do UserMonetaryPolicy, Device or AppPurchaseInfo.
    /// </summary>
    public class MonetaryPolicy
    {
        /// <summary>
        /// There is no parameterless constructor, so each instance must be created with an action,
        /// a condition and an award; the properties can still be changed afterwards.
        /// </summary>
        public MonetaryPolicy(CommumityAction action, int condition, int award)
        {
            Action = action;
            Condition = condition;
            Award = award;
        }
        public CommumityAction Action { get; set; }
        public int Condition { get; set; }
        public int Award { get; set; }

    }

    public class UserMonetaryPolicy
    {
        /// <summary>
        /// The times argument becomes PerformedTimes, the count of how often the action was
        /// performed.
        /// </summary>
        public UserMonetaryPolicy(UserAction action, int times)
        {
            Action = action;
            PerformedTimes = times;

        }

        public UserAction Action { get; set; }
        public int PerformedTimes { get; set; }
    }

    //Используется для передачи девайса пользователя на сервер. Об устройстве мы должны знать только то, что имеет отношение к нашему модулю. Некоторые параметры могут быть лишними.
    public class Device
    {
        //DeviceToken или GcmRegistrationId
        public string GcmRegistrationId { get; set; }

        public string RegistrationId { get; set; }

        public string ClientId { get; set; }
        
        public string DeviceId { get; set; }

        /// <summary>
        /// Device.OSType and AppPurchaseInfo.OsType have the same OSType enum type under
        /// differently cased property names.
        /// </summary>
        public OSType OSType { get; set; }
    }

    public class AppPurchaseInfo
    {
        public OSType OsType { get; set; }

        public string PackageName { get; set; }

        public string SubscriptionId { get; set; }

        public string Token { get; set; }

        public string ReceiptData { get; set; }
    }

    public class Address : Collection
    {
        public string StreetName { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public bool IsHometown { get; set; }
    }

    public class Setting : Collection
    {
        public string ActiveFilter { get; set; }

        public string DefaultFilter { get; set; }

        public List<Element> Elements { get; set; }

        public bool ShowSplashScreen { get; set; }

        public int SplashScreenTime { get; set; }

        public bool UseGraphicKeyLogin { get; set; }

        public string PatternLockValue { get; set; }

        public string Language { get; set; }

        public List<GcmRegistration> GcmRegistrationIds { get; set; }

        public List<Avatar> Avatars { get; set; }

        public List<Account> Accounts { get; set; }

        public bool AskAccountsToSendMessage { get; set; }
    }
}
