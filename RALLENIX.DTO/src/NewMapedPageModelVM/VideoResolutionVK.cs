using System;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class VideoResolutionVK
    {
        public string Mp4_240;
        public string Mp4_360;
        public string Mp4_480;
        public string Mp4_720;
        public string Mp4_1080;
        /// <summary>
        /// Внешняя ссылка (Uri), если у видеозаписи отсутствует прямой источник файла.
        /// </summary>
        public string External;
    }
}
