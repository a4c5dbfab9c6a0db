/*
 * Protobuf contract for one audio track: numeric ids, artist and title, duration, URL, performer,
 * lyrics reference and a numeric genre.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class AudioTM
    {
        /// <summary>
        /// The numbers 1 to 9 fix the wire layout, so changing or reusing one breaks reading data
        /// written with the old numbering.
        /// </summary>
        [ProtoMember(1)]
        public int AId { get; set; }

        [ProtoMember(2)]
        public int OwnerId { get; set; }

        [ProtoMember(3)]
        public string Artist { get; set; }

        [ProtoMember(4)]
        public string Title { get; set; }

        [ProtoMember(5)]
        public int Duration { get; set; }

        [ProtoMember(6)]
        public string Url { get; set; }

        [ProtoMember(7)]
        public string Performer { get; set; }

        [ProtoMember(8)]
        public string LyricsId { get; set; }

        [ProtoMember(9)]
        public int Genre { get; set; }
    }
}
