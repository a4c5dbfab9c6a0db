using System;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.Model.RALLENIX
{
    public class NotificationMessage
    {
        /// <summary>
        /// The text of message or notification
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Additional text of message 
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The action type of message or notification
        /// </summary>
        public ActionType Action { get; set; }

        /// <summary>
        /// The avatar url of page
        /// </summary>
        public string AvatarUrl { get; set; }

        /// <summary>
        /// ForIconHelper
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// additional info somthing like chat/photo/wall_message
        /// </summary>
        public string Attachment { get; set; }

        /// <summary>
        /// EntityId of object
        /// </summary>
        public string EntityId { get; set; }

        /// <summary>
        /// Page Info
        /// </summary>
        public PageInfo PageInfo { get; set; }

        /// <summary>
        /// Notification ID in DataBase
        /// </summary>
        public string NotificationId { get; set; }
    }
}
