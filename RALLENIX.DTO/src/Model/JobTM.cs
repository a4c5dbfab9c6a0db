/*
 * Protobuf contract for one job posting, with a nested CompanyTM and JobPosterTM, a description
 * snippet, a location text, a URL, a title and a date, tagged with the AccountId and SnType it
 * belongs to.
 */
using System;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class JobTM
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public CompanyTM Company { get; set; }

        [ProtoMember(3)]
        public JobPosterTM JobPoster { get; set; }

        [ProtoMember(4)]
        public string DescriptionSnippet { get; set; }

        [ProtoMember(5)]
        public string LocationDescription { get; set; }

        [ProtoMember(6)]
        public string Url { get; set; }

        [ProtoMember(7)]
        public string Title { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        [ProtoMember(8)]
        public DateTime Date { get; set; }

        [ProtoMember(9)]
        public virtual int AccountId { get; set; }

        [ProtoMember(10)]
        public virtual string SnType { get; set; }
    }
}
