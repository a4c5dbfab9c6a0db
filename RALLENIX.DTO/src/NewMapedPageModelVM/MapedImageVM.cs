using System;
using System.Collections.Generic;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class BaseMediaVM
    {
        public string NetworkType;
        public DateTime PostedDate;
        public string AlbumId;
    }

    public class LinkVM
    {
        // identificator
        public string LinkId;
        public string Title;
        public string Text;
        public string Url;

        /// <summary>
        /// Link to the image of this
        /// attachment.
        /// </summary>
        public string ImageSourceUrl;

        /// <summary>
        /// Link to the video of this
        /// attachment.
        /// </summary>
        public string VideoSourceUrl;
    }

    public class MapedImageVM : BaseMediaVM
    {
        /// <summary>
        /// Идентификатор фотки
        /// </summary>
        public string ImageId;

        public UserInfoVM Owner;

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title;

        /// <summary>
        /// Описание
        /// </summary>
        public string Description;

        /// <summary>
        /// Гео метка
        /// </summary>
        public GEOTag GEOTag;

        /// <summary>
        /// Список комментариев
        /// </summary>
        public List<CommentVM> Comments;

        /// <summary>
        /// Список лайков пользователей
        /// </summary>
        public List<LikeVM> Likes;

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

        public PostedFromVM PostedFrom;

        public string LargeSourceUrl;

        public string MediumSourceUrl;

        public string SmallSourceUrl;

        public bool CanRepost = true;

        /// <summary>
        /// Тип документа. Например Jpg
        /// </summary>
        public string DocType;

        /// <summary>
        /// Таким будет вывеситься на фронтенде
        /// </summary>
        public string PreviewSourceUrl;

        public MapedImageVM()
        {
        }

        public MapedImageVM(string networkType, DateTime postedDate)
        {
            NetworkType = networkType;
            PostedDate = postedDate;
        }
    }
}
