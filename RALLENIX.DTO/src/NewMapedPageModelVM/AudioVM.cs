using System;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class AudioVM : BaseMediaVM
    {
        /// <summary>
        /// Идентификатор аудиозаписи
        /// </summary>
        public string AudioId;

        public UserInfoVM Owner;

        /// <summary>
        /// Исполнитель
        /// </summary>
        public string Artist;

        /// <summary>
        /// Название песни
        /// </summary>
        public string Song;

        public int Duration;

        /// <summary>
        /// Ссылка на получение MP3 файла 
        /// ВК
        /// </summary>
        public string AudioSourceUrl;

        public AudioVM()
        {
        }

        public AudioVM(string networkType, DateTime postedDate)
        {
            NetworkType = networkType;
            PostedDate = postedDate;
        }
    }
}
