/*
 * Defines protobuf-net data contracts for social network content: user profiles, posts, pages,
 * events, dialogs and messages, photos, videos and albums, plus a token holder with no contract
 * attributes. Each contract class maps its properties to numeric wire tags through ProtoMember,
 * and those tags, not property names or declaration order, decide how the bytes are read back. The
 * types nest into one another: a post carries its author as a UserProfileTM, its comments as
 * further PostTM objects and its media as PhotoTM and VideoTM lists, and a profile in turn holds a
 * PhotoTM. There is no logic or shared state here; every property is a plain auto-property, and no
 * class creates its own lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    /// <summary>
    /// Holds the fields of an OAuth 2.0 token response under their wire names; it has no
    /// ProtoContract, so protobuf-net does not serialize it through attributes, and expires_in is
    /// kept as text rather than as a number.
    /// </summary>
    public class Token
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
        public string token_type { get; set; }

    }

    /// <summary>
    /// One message of a dialog; AccountId and SNType tag it with an account number and a network
    /// type string, the same pair that DialogTM, PostTM and UserProfileTM carry.
    /// </summary>
    [ProtoContract]
    public class MessageBodyTM
    {
        [ProtoMember(1)]
        public virtual string id
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public virtual UserProfileTM from
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public virtual string Subject
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public virtual string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a message without a known time stays null rather than default(DateTime),
        /// and protobuf-net writes nothing for it.
        /// </summary>
        [ProtoMember(5)]
        public virtual DateTime? created_time
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public virtual int AccountId
        {
            get;
            set;
        }
        [ProtoMember(7)]
        public virtual string SNType
        {
            get;
            set;
        }

        /// <summary>
        /// Like every list in these contracts, this starts out null; protobuf-net writes nothing
        /// for an empty list, so an empty list comes back as null after a round trip and readers
        /// must check for null.
        /// </summary>
        [ProtoMember(8)]
        public virtual List<PhotoTM> Photos
        {
            get;
            set;
        }

        [ProtoMember(9)]
        public virtual List<VideoTM> Videos
        {
            get;
            set;
        }

        [ProtoMember(10)]
        public virtual List<AudioTM> Audios
        {
            get;
            set;
        }
    }


    /// <summary>
    /// A conversation with one opponent plus its messages as MessageBodyTM; updated_time is kept as
    /// a string and is not parsed here.
    /// </summary>
    [ProtoContract]
    public class DialogTM
    {
        [ProtoMember(1)]
        public virtual string id
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public virtual UserProfileTM opponent
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public virtual string updated_time
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public virtual List<MessageBodyTM> DialogHistory
        {
            get;
            set;
        }

        /// <summary>
        /// Lets an error text travel in the same contract as the data; ConsumerToken, UserProfileTM
        /// and PostTM carry the same property.
        /// </summary>
        [ProtoMember(5)]
        public virtual string ExceptionMessage
        {
            get;
            set;
        }
        
        [ProtoMember(6)]
        public virtual int AccountId
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public virtual string SNType
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Stores a key and secret pair under an application name, identified by a Guid; ChangeDate is
    /// nullable, so an unset time stays distinct from default(DateTime).
    /// </summary>
    [ProtoContract]
    public class ConsumerToken
    {
        [ProtoMember(1)]
        public virtual Guid ConsumerTokenId
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public virtual string TokenKey
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public virtual string TokenSecret
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public virtual string AppName
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public virtual DateTime? ChangeDate
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public virtual string ExceptionMessage
        {
            get;
            set;
        }
    }



    /// <summary>
    /// The profile contract for users and, with isPage set, for pages; it is nested into posts,
    /// messages and dialogs as sender, owner or opponent.
    /// </summary>
    [ProtoContract]
    public class UserProfileTM
    {
        [ProtoMember(1)]
        public virtual string Id
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public virtual string Name
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public virtual string FirstName
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public virtual string LastName
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public virtual string Birthday
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public virtual string Email
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public virtual string BIO
        {
            get;
            set;
        }
        [ProtoMember(8)]
        public virtual string Link
        {
            get;
            set;
        }

        [ProtoMember(9)]
        public virtual string Username
        {
            get;
            set;
        }

        [ProtoMember(10)]
        public virtual string Gender
        {
            get;
            set;
        }

        [ProtoMember(11)]
        public virtual string Locale
        {
            get;
            set;
        }

        [ProtoMember(12)]
        public virtual string AgeRange
        {
            get;
            set;
        }

        /// <summary>
        /// These counts are plain ints, so a network that returns no count and one that returns
        /// zero both end up as 0.
        /// </summary>
        [ProtoMember(13)]
        public virtual int PostCount
        {
            get;
            set;
        }

        [ProtoMember(14)]
        public virtual int FriendsCount
        {
            get;
            set;
        }

        [ProtoMember(15)]
        public virtual int FolloversCount
        {
            get;
            set;
        }

        [ProtoMember(16)]
        public virtual string ExceptionMessage
        {
            get;
            set;
        }
        
        [ProtoMember(17)]
        public virtual List<string> Education
        {
            get;
            set;
        }

        [ProtoMember(18)]
        public virtual string City
        {
            get;
            set;
        }
        
        [ProtoMember(19)]
        public virtual List<string> InterestedIn
        {
            get;
            set;
        }

        [ProtoMember(20)]
        public virtual List<string> Languages
        {
            get;
            set;
        }

        [ProtoMember(21)]
        public virtual List<string> Work
        {
            get;
            set;
        }
        
        [ProtoMember(22)]
        public virtual string Website
        {
            get;
            set;
        }

        [ProtoMember(23)]
        public virtual string ScreenName
        {
            get;
            set;
        }

        /// <summary>
        /// Nests a full PhotoTM, which can itself carry comment posts and liker profiles, so
        /// serializing one profile can pull in a deep tree.
        /// </summary>
        [ProtoMember(24)]
        public virtual PhotoTM Photo { get; set; }

        /// <summary>
        /// Network type as free text; nothing here limits its values, so comparisons elsewhere
        /// depend on the exact spelling used when it was set.
        /// </summary>
        [ProtoMember(25)]
        public virtual string SNType { get; set; }

        [ProtoMember(26)]
        public virtual int AccountId { get; set; }

        //ВК
        [ProtoMember(27)]
        public virtual string ImageBigLink { get; set; }

        [ProtoMember(28)]
        public virtual string ImageSmallLink { get; set; }

        [ProtoMember(29)]
        public virtual string Politica { get; set; }

        [ProtoMember(30)]
        public virtual string Industry { get; set; }

        [ProtoMember(31)]
        public virtual List<string> InspirationalPeople { get; set; }

        [ProtoMember(32)]
        public virtual string Headline { get; set; }

        [ProtoMember(33)]
        public virtual List<string> FavoriteTeam { get; set; }

        /// <summary>
        /// Nullable, unlike isPage and Administrator, so an unknown value stays distinct from
        /// false; protobuf-net writes nothing for null.
        /// </summary>
        [ProtoMember(34)]
        public virtual bool? isMyPage { get; set; }
        
        [ProtoMember(35)]
        public virtual bool isPage { get; set; }

        [ProtoMember(36)]
        public virtual bool Administrator { get; set; }

        [ProtoMember(37)]
        public virtual string Url { get; set; }

        /// <summary>
        /// Фейсбук и ВК предоставляют id на каждую страницу, на которой администратором была дана доступность к странице и работе с ней.
        /// В этом свойстве хранится id страниц, которыми можно управлять.
        /// Данные страницы должны быть управляемы тем же пользователем, который получил все данные свойства.
        /// Данные свойства связывают страницы с профилями пользователей, которые являются администраторами и могут управлять ими.
        /// Такие страницы сложно получить через профиль пользователя по причине того, что нет механизма такого запроса.
        /// По свойству AccountIdForEditing определяется профиль пользователя, который может управлять страницей.
        /// </summary>
        [ProtoMember(38)]
        public virtual string AccountIdForEditing { get; set; }

        /// <summary>
        /// Nullable for the same reason as isMyPage; the other ForEditing members beside it are
        /// plain strings.
        /// </summary>
        [ProtoMember(39)]
        public virtual bool? IsMyPageForEditing { get; set; }

        [ProtoMember(40)]
        public virtual string SocialNetworkUserIdForEditing { get; set; }
        [ProtoMember(41)]
        public virtual string SnTypeForEditing { get; set; }

        [ProtoMember(42)]
        public virtual bool Subscribe{ get; set; }
    }

    /// <summary>
    /// Tags here are not in declaration order: SnType uses 7 while IsLikePages and Headline use 5
    /// and 6. protobuf-net goes by the tag, so reordering the properties is harmless, but changing
    /// a number breaks data written before.
    /// </summary>
    [ProtoContract]
    public class EventTM
    {
        [ProtoMember(1)]
        public virtual string Id
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public virtual string Name
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public virtual PhotoTM  Photo
        {
            get;
            set;
        }
        
        [ProtoMember(4)]
        public virtual int AccountId
        {
            get;
            set;
        }
        
        [ProtoMember(7)]
        public virtual string SnType { get; set; }

        [ProtoMember(5)]
        public bool IsLikePages { get; set; }

        [ProtoMember(6)]
        public virtual string Headline { get; set; }
    }

    /// <summary>
    /// Tags go from 10 (Locale) to 12 (Mission); protobuf-net allows gaps and skips any tag in the
    /// data that has no matching property.
    /// </summary>
    [ProtoContract]
    public class PageTM
    {
        [ProtoMember(1)]
        public string Id
        {
            get; set;
        }

        [ProtoMember(2)]
        public string Name
        {
            get; set;
        }

        [ProtoMember(3)]
        public PhotoTM Photo
        {
            get; set;
        }

        [ProtoMember(4)]
        public string SnType
        {
            get; set;
        }

        [ProtoMember(5)]
        public string Category
        {
            get; set;
        }

        [ProtoMember(6)]
        public bool IsLikePages
        {
            get; set;
        }

        [ProtoMember(7)]
        public int AccountId
        {
            get; set;
        }

        [ProtoMember(8)]
        public string Description
        {
            get;set;
        }

        [ProtoMember(9)]
        public List<PostTM> Posts
        {
            get;set;
        }

        [ProtoMember(10)]
        public string Locale
        {
            get;set;
        }

        [ProtoMember(12)]
        public string Mission
        {
            get;set;
        }
    }


    [ProtoContract]
    public class MembersGroupTM
    {
        [ProtoMember(1)]
        public string Name
        {
            get; set;
        }

        [ProtoMember(2)]
        public bool Administrator
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public string Id
        {
            get;
            set;
        }
    }


    /// <summary>
    /// Comments reuse this type through CommentsList, and History holds another PostTM, so one post
    /// can nest posts to any depth.
    /// </summary>
    [ProtoContract]
    public class PostTM
    {
        [ProtoMember(1)]
        public virtual string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Sender, GroupSender and SenderId are independent properties; nothing here keeps SenderId
        /// in step with Sender.Id.
        /// </summary>
        [ProtoMember(2)]
        public virtual UserProfileTM Sender
        {
            get;
            set;
        }
        
        [ProtoMember(3)]
        public virtual GroupTM GroupSender
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public virtual string Picture
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public virtual List<string> Links
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public virtual string Name
        {
            get;
            set;
        }
        
        [ProtoMember(7)]
        public virtual string Icon
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public virtual string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable, unlike created_time on MessageBodyTM, so an unset time reads as
        /// default(DateTime) instead of null.
        /// </summary>
        [ProtoMember(9)]
        public virtual DateTime CreatedTime
        {
            get;
            set;
        }

        /// <summary>
        /// LikesList may hold only some of the likers; LikesCount is a separate number that nothing
        /// here keeps in step with it, so a count of 120 alongside 25 listed profiles is valid.
        /// </summary>
        [ProtoMember(10)]
        public virtual List<UserProfileTM> LikesList
        {
            get;
            set;
        }

        [ProtoMember(11)]
        public virtual int RepostCount
        {
            get;
            set;
        }

        [ProtoMember(12)]
        public virtual List<PostTM> CommentsList
        {
            get;
            set;
        }

        [ProtoMember(13)]
        public virtual String ExceptionMessage
        {
            get;
            set;
        }

        [ProtoMember(14)]
        public virtual List<PhotoTM> Photos
        {
            get;
            set;
        }

        [ProtoMember(15)]
        public virtual List<AudioTM> Audio
        {
            get;
            set;
        }

        [ProtoMember(16)]
        public virtual bool IsLiked
        {
            get;
            set;
        }

        [ProtoMember(17)]
        public virtual bool IsFavourited
        {
            get;
            set;
        }

        [ProtoMember(18)]
        public virtual bool IsRetweet
        {
            get;
            set;
        }

        [ProtoMember(19)]
        public virtual string SNType
        {
            get;
            set;
        }

        [ProtoMember(20)]
        public virtual List<VideoTM> Video
        {
            get;set;
        }

        /// <summary>
        /// Written inline as part of this post; without reference tracking, protobuf-net needs the
        /// chain through History or CommentsList to end and never lead back to this post.
        /// </summary>
        [ProtoMember(21)]
        public virtual PostTM History
        {
            get;
            set;
        }

        [ProtoMember(22)]
        public virtual string SenderId
        {
            get;
            set;
        }

        /// <summary>
        /// OwnerId and Owner are independent, so either one can be filled without the other.
        /// </summary>
        [ProtoMember(23)]
        public virtual string OwnerId
        {
            get;
            set;
        }

        [ProtoMember(24)]
        public virtual UserProfileTM Owner
        {
            get;
            set;
        }

        /// <summary>
        /// Likes To Comment
        /// </summary>
        [ProtoMember(25)]
        public virtual List<UserProfileTM> LikesToComment
        {
            get;
            set;
        }

        /// <summary>
        /// AccountId
        /// </summary>
        [ProtoMember(29)]
        public virtual int AccountId
        {
            get;
            set;
        }

        /// <summary>
        /// LikesCount
        /// </summary>
        [ProtoMember(26)]
        public virtual int LikesCount
        {
            get;
            set;
        }

        /// <summary>
        /// CommentsCount
        /// </summary>
        [ProtoMember(27)]
        public virtual int CommentsCount
        {
            get;
            set;
        }
        /// <summary>
        /// PublishDate takes tag 28 and AccountId above takes 29, after LikesCount at 26 and
        /// CommentsCount at 27; protobuf-net orders by tag, so the declaration order has no effect
        /// on the wire format.
        /// </summary>
        [ProtoMember(28)]
        public virtual DateTime PublishDate { get; set; }
    }

    /// <summary>
    /// Wraps a batch of posts in values together with Count, Start and Total; nothing here checks
    /// that these numbers agree with values.Count.
    /// </summary>
    [ProtoContract]
    public class PostsTM
    {
        [ProtoMember(1)]
        public int Count
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public int Start
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public int Total
        {
            get;
            set;
        }

        /// <summary>
        /// Массив постов.
        /// </summary>
        [ProtoMember(4)]
        public List<PostTM> values
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Id and OwnerId are ints here, while PostTM and UserProfileTM keep ids as strings, so mapping
    /// between them needs a parse that can fail on non-numeric text.
    /// </summary>
    [ProtoContract]
    public class VideoTM
    {
        /// <summary>
        /// Идентификатор видеозаписи.
        /// </summary>
        [ProtoMember(1)]
        public virtual int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Идентификатор владельца видеозаписи.
        /// </summary>
        [ProtoMember(2)]
        public virtual int OwnerId
        {
            get;
            set;
        }

        /// <summary>
        /// Название видеозаписи.
        /// </summary>
        [ProtoMember(3)]
        public virtual string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Длительность ролика в секундах
        /// </summary>
        [ProtoMember(4)]
        public virtual int Duration
        {
            get;
            set;
        }

        /// <summary>
        /// Описание видеозаписи.
        /// </summary>
        [ProtoMember(5)]
        public virtual string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 	Дата создания видеозаписи в формате unixtime
        /// </summary>
        [ProtoMember(6)]
        public virtual int Date
        {
            // Seconds since the Unix epoch held in an int, so it must be converted before use as a
            // DateTime; 0 is also what an unset field reads as.
            get;
            set;
        }

        /// <summary>
        /// Количество просмотров видеозаписи.
        /// </summary>
        [ProtoMember(7)]
        public virtual int Views
        {
            get;
            set;
        }

        /// <summary>
        /// Количество комментариев видеозаписи.
        /// </summary>
        [ProtoMember(8)]
        public virtual int Comments
        {
            get;
            set;
        }

        /// <summary>
        /// Адрес изображения, которое содержит первый кадр видео размером 130px.  
        /// </summary>
        [ProtoMember(9)]
        public virtual string Photo130
        {
            get;
            set;
        }

        /// <summary>
        /// Адрес изображения, которое содержит первый кадр видео размером 320px.
        /// </summary>
        [ProtoMember(10)]
        public virtual string Photo320
        {
            get;
            set;
        }

        /// <summary>
        /// Access key for the video.
        /// </summary>
        [ProtoMember(11)]
        public virtual string AccessKey
        {
            get;
            set;
        }

        [ProtoMember(12)]
        public virtual string Icon
        {
            get;
            set;
        }

        [ProtoMember(13)]
        public virtual string Src
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds photo fields for more than one network in one contract, grouped under the network
    /// markers below; nothing here links equivalent fields across the groups, such as PId and Id or
    /// Src and Source.
    /// </summary>
    [ProtoContract]
    public class PhotoTM
    {
        //VK
        [ProtoMember(1)]
        public string PId { get; set; }

        [ProtoMember(2)]
        public int AId { get; set; }

        [ProtoMember(3)]
        public int OwnerID { get; set; }

        /// <summary>
        /// Small picture
        /// </summary>
        [ProtoMember(4)]
        public string Src { get; set; }

        [ProtoMember(5)]
        public string SrcBig { get; set; }

        [ProtoMember(6)]
        public string SrcSmall { get; set; }

        [ProtoMember(7)]
        public int Width { get; set; }

        [ProtoMember(8)]
        public int Height { get; set; }

        [ProtoMember(9)]
        public string Text { get; set; }

        [ProtoMember(10)]
        public int Created { get; set; }

        [ProtoMember(11)]
        public string Access_key { get; set; }

        //FB

        [ProtoMember(12)]
        public string Picture { get; set; }

        [ProtoMember(13)]
        public string Source { get; set; }

        [ProtoMember(14)]
        public virtual FacebookUser From { get; set; }

        [ProtoMember(15)]
        public virtual Likes Likes { get; set; }

        [ProtoMember(16)]
        public virtual Comments Comments { get; set; }

        [ProtoMember(17)]
        public virtual List<PostTM> CommentsList { get; set; }

        [ProtoMember(18)]
        public virtual List<UserProfileTM> LikesList { get; set; }

        [ProtoMember(19)]
        public virtual string Id { get; set; }

        /// <summary>
        /// A string here, while the other contracts keep AccountId as an int, so copying between
        /// them needs a parse.
        /// </summary>
        [ProtoMember(20)]
        public virtual string accountId { get; set; }

        [ProtoMember(21)]
        public virtual bool IsLiked { get; set; }

        /// <summary>
        /// Has no ProtoMember, so protobuf-net skips it and it comes back null after a round trip;
        /// that is why tag 22 below follows tag 21 directly.
        /// </summary>
        public virtual string originalType { get; set; }

        [ProtoMember(22)]
        public virtual int CountLikes { get; set; }
    }

    /// <summary>
    /// Created_Time and Updated_Time are kept as strings, so no date parsing happens in this
    /// contract; CoverSource and OwnerPhotoSource at tags 12 and 13 sit under a separate network
    /// marker.
    /// </summary>
    [ProtoContract]
    public class PhotoAlbumTM
    {
        [ProtoMember(1)]
        public string Id
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public virtual AnyUser From
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public string Name
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public string Link
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public string Cover_Photo
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public string Privacy
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public int Count
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public string Type
        {
            get;
            set;
        }

        [ProtoMember(9)]
        public string Created_Time
        {
            get;
            set;
        }

        [ProtoMember(10)]
        public string Updated_Time
        {
            get;
            set;
        }

        [ProtoMember(11)]
        public bool Can_Upload
        {
            get;
            set;
        }

        //ВК

        [ProtoMember(12)]
        public string CoverSource
        {
            get;
            set;
        }

        [ProtoMember(13)]
        public string OwnerPhotoSource
        {
            get;
            set;
        }
    }
}
