using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class MapedVideoVM : BaseMediaVM
    {
        /// <summary>
        /// Ид видео
        /// </summary>
        public string VideoId;

        public UserInfoVM Owner;

        /// <summary>
        /// Название видео
        /// </summary>
        public string Title;

        /// <summary>
        /// Описание
        /// </summary>
        public string Description;

        /// <summary>
        /// Место
        /// </summary>
        public GEOTag GEOTag;

        /// <summary>
        /// Длительность ролика в секундах
        /// </summary>
        public int Duration;

        /// <summary>
        /// Содержит список комментариев к данному видеоролику
        /// </summary>
        public List<CommentVM> Comments;

        /// <summary>
        /// Список лайков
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

        /// <summary>
        /// Ссылка на видео
        /// </summary>
        public string SourceUrl;

        public VideoResolutionVK ResolutionVk;

        /// <summary>
        /// Изображение-превью к ролику
        /// </summary>
        public string ImagePreviewUrl;

        public bool CanRepost = true;

        public MapedVideoVM()
        {
        }

        public MapedVideoVM(string networkType, DateTime postedDate)
        {
            NetworkType = networkType;
            PostedDate = postedDate;
        }
    }
}
