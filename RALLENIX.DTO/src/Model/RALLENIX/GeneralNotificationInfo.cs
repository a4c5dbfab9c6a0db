using RALLENIX.DTO.Mongo;
using System;

namespace RALLENIX.DTO.Model.RALLENIX
{
    /// <summary>
    /// Contains general info of notification
    /// </summary>
    public class GeneralNotificationInfo : NotificationInfo
    {
        /// <summary>
        /// Account Id
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Network Type of Account
        /// </summary>
        public string NetworkType { get; set; }
    }
}
