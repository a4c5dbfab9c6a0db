using System;
using System.Collections.Generic;
using RALLENIX.Core.Mappers;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.RALLENIX;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Helpers
{
    /// <summary>
    /// The extension forms in which the code calls a few helpers; the mapping ones hand on to the mappers.
    /// </summary>
    public static class Extensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        public static List<GeneralImageAlbum> MapToGeneralAlbum(this FbEdge<FbAlbum> albums)
        {
            return FacebookMapper.MapToGeneralAlbum(albums);
        }

        public static GeneralNotificationInfo MapToGeneralNotificationInfo(this TwTweets tweet, NotificationType type)
        {
            return TwitterMapper.MapToGeneralNotificationInfo(tweet, type);
        }
    }
}
