/*
 * Network-neutral protobuf search answer that groups results by kind: users, groups, events,
 * companies, jobs, posts and pages, as fields 1 to 7. None of the lists is initialized, so any of
 * them may be null after deserializing.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class SearchResultTM
    {
        [ProtoMember(1)]
        public List<UserProfileTM> users { get; set; }

        [ProtoMember(2)]
        public List<GroupTM> groups { get; set; }

        [ProtoMember(3)]
        public List<EventTM> events { get; set; }

        [ProtoMember(4)]
        public List<CompanyTM> companies { get; set; }

        [ProtoMember(5)]
        public List<JobTM> jobs { get; set; }

        [ProtoMember(6)]
        public List<PostTM> posts { get; set; }

        [ProtoMember(7)]
        public List<PageTM> pages { get; set; }
    }
}
