using System;
using System.Collections.Generic;
namespace RALLENIX.DTO.NewMapedPageModelVM
{

    public class BaseWallMessageVM
    {
        public string NetworkType;
        public DateTime PostedDate;
    }

    public class Attachment
    {
        /// <summary>
        /// Scr - Url
        /// </summary>
        public List<MapedImageVM> Images;

        /// <summary>
        /// Scr - Url
        /// </summary>
        public List<MapedVideoVM> Videos;

        /// <summary>
        /// Scr - Url
        /// </summary>
        public List<AudioVM> Audios;

        /// <summary>
        /// Ссылка на альбом с фотографиями (ВК)
        /// </summary>
        public string ImageAlbumUrl;

        /// <summary>
        /// вложение
        /// </summary>
        public LinkVM OutSource;

        public Attachment()
        {
            Images = new List<MapedImageVM>();
            Videos = new List<MapedVideoVM>();
            Audios = new List<AudioVM>();
            OutSource = new LinkVM();
        }
    }

    public class MapedWallMesageVM : BaseWallMessageVM
    {
        /// <summary>
        /// Идентификатор сообщения на стене
        /// </summary>
        public string WallMessageId;

        /// <summary>
        /// От кого
        /// </summary>
        public UserInfoVM From;

        /// <summary>
        /// То Кому
        /// </summary>
        public List<UserInfoVM> To;

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title;

        /// <summary>
        /// Сообщение на стене
        /// </summary>
        public string Text;

        /// <summary>
        /// Вложенные объекты.
        ///
        /// Например фотографии, видеоролики, приложения, музыка и пр.
        /// </summary>
        public Attachment Attachment;

        /// <summary>
        /// Комментарии к сообщению
        /// </summary>
        public List<CommentVM> Comments;

        /// <summary>
        /// Лайки пользователей
        /// </summary>
        public List<LikeVM> Likes;

        /// <summary>
        /// Пользователи, которые сделали репост
        /// </summary>
        public List<RepostedUsersVM> RepostUsers;

        /// <summary>
        /// Количество комментариев
        /// </summary>
        public int CommentsCount;

        /// <summary>
        /// Количество лайков
        /// </summary>
        public int LikesCount;

        /// <summary>
        /// Количество репостов
        /// </summary>
        public int RepostCount;

        /// <summary>
        /// Через какое приложение было опубликовано сообщение
        /// только ВК и ФБ
        /// </summary>
        public PostedFromVM PostedFrom;

        public bool CanRepost = true;

        public MapedWallMesageVM()
        {
            Attachment = new Attachment();
        }

        public MapedWallMesageVM(string networkType, DateTime postedDate)
        {
            Attachment = new Attachment();
            NetworkType = networkType;
            PostedDate = postedDate;
        }
    }
}
