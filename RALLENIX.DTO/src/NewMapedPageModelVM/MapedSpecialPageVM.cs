using System;
using System.Collections.Generic;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    /// <summary>
    /// класс для отправки информации фронтенду о странице
    /// </summary>
    public class MapedSpecialPageVM : BaseMapedPageVM
    {
        /// <summary>
        /// Либо имя группы, либо страницы
        /// </summary>
        public string Name;

        /// <summary>
        /// Вторичное имя
        /// </summary>
        public string OtherName;

        public SP_Privacy Privacy;

        public string ActiveStatus;

        /// <summary>
        /// Администратор ли текущий пользователь
        /// </summary>
        public bool IsAdmin;

        /// <summary>
        /// Уровень администратора
        /// </summary>
        public AdminLevel AdminLevel;

        public bool IsMember;

        public string AvatarUrl;

        public string BackGroundUrl;

        public string City;
        public string Country;
        public GEOTag Place;

        public string Description;

        public int MemberCount;

        /// <summary>
        /// Когда создана
        /// </summary>
        public DateTime StartDate;

        /// <summary>     
        /// Когда мероприятие закончится
        /// только для мероприятий
        /// </summary>
        public DateTime? EndDate;

        public bool CanPost;

        public bool CanSeeAll;

        public bool CanLoadVideo;

        public bool CanLoadDoc;

        public bool CanCreateTopic;

        public string Activity;

        public string Status;

        public List<LinkVM> Contacts;

        public List<LinkVM> Links;

        public string Site;


        public bool IsFavorite;

        public UserInfoVM Owner;
    }
}
