using System;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class MapedAlbumVM
    {
        /// <summary>
        /// Id альбома
        /// </summary>
        public string AlbumId;

        /// <summary>
        /// Наименование альбома
        /// </summary>
        public string Name;

        /// <summary>
        /// Описание альбома
        /// </summary>
        public string Description;

        /// <summary>
        /// Время создания
        /// </summary>
        public DateTime CreateDate;

        /// <summary>
        /// Url на картику-превью
        /// </summary>
        public string AlbumImageUrl;

        /// <summary>
        /// Настройки доступа к альбому
        /// </summary>
        public AlbumType AlbumType;

        /// <summary>
        /// Владелец альбома
        /// </summary>
        public UserInfoVM Owner;

        /// <summary>
        /// Количество фотографий в альбоме
        /// </summary>
        public int ItemsCount;
    }
}
