/*
 * Protobuf contract that puts group, event and page fields in one shape. It holds identity, photo,
 * category and description, an optional posts list, and event-style fields such as RSVP status,
 * start and end times, venue and owner. The SnType and TypeGroup texts tag which network and which
 * kind a record stands for.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class GroupTM
    {
        [ProtoMember(1)]
        public string Id { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public PhotoTM Photo { get; set; }
        [ProtoMember(4)]
        public string SnType { get; set; }
        [ProtoMember(5)]
        public string Category { get; set; }
        /// <summary>
        /// A Boolean flag stored as field 6; it reads as false when absent.
        /// </summary>
        [ProtoMember(6)]
        public Boolean IsLikePages { get; set; }
        [ProtoMember(7)]
        public int AccountId { get; set; }
        [ProtoMember(8)]
        public string Description { get; set; }
        /// <summary>
        /// Lower-case, unlike its siblings. No list is initialized, so an empty posts list comes
        /// back as null after deserializing.
        /// </summary>
        [ProtoMember(9)]
        public List<PostTM> posts { get; set; } 
        [ProtoMember(10)]
        public string Locale { get; set; } 
        [ProtoMember(11)]
        public string SiteGroupUrl { get; set; } 
        [ProtoMember(12)]
        public string RsvpStatus { get; set; } 
        [ProtoMember(13)]
        public string TimeZone { get; set; } 
        /// <summary>
        /// StartTime, EndTime, UpdateTime and TimeZone are all text, so no time parsing or zone
        /// conversion happens in this type.
        /// </summary>
        [ProtoMember(14)]
        public string StartTime { get; set; } 
        [ProtoMember(15)]
        public string EndTime { get; set; } 
        [ProtoMember(16)]
        public string Privacy { get; set; } 
        [ProtoMember(17)]
        public string TypeGroup { get; set; } 
        /// <summary>
        /// Reuses the Venue type declared with FacebookEvent rather than a network-neutral one.
        /// </summary>
        [ProtoMember(18)]
        public Venue Venue { get; set; } 
        [ProtoMember(19)]
        public Owner Owner { get; set; } 
        [ProtoMember(20)]
        public string UpdateTime { get; set; }
        /// <summary>
        /// The only virtual member of this type.
        /// </summary>
        [ProtoMember(21)]
        public virtual String Headline { get; set; }

    }
}
