/*
 * Protobuf contract for a photo album: identity, owner as AnyUser, name, link, cover, privacy,
 * photo count, type, times as strings and an upload permission flag.
 */
#region

using System;
using ProtoBuf;

#endregion

namespace RALLENIX.DTO.Model
{
    /// <summary>
    ///     Describes facebook album and all properties
    /// </summary>
    [ProtoContract]
    public class FacebookPhotoAlbum
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public virtual AnyUser From { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public string Link { get; set; }

        [ProtoMember(5)]
        public string Cover_Photo { get; set; }

        [ProtoMember(6)]
        public string Privacy { get; set; }

        [ProtoMember(7)]
        public int Count { get; set; }

        [ProtoMember(8)]
        public string Type { get; set; }

        [ProtoMember(9)]
        public string Created_Time { get; set; }

        [ProtoMember(10)]
        public string Updated_Time { get; set; }

        [ProtoMember(11)]
        public bool Can_Upload { get; set; }

        /// <summary>
        /// CoverSource and OwnerPhotoSource sit beside Cover_Photo under tags 12 and 13. New fields
        /// must take unused tag numbers so that older payloads stay readable.
        /// </summary>
        [ProtoMember(12)]
        public string CoverSource { get; set; }

        [ProtoMember(13)]
        public string OwnerPhotoSource { get; set; }
    }
}
