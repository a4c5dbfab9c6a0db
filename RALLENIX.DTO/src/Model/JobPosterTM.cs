/*
 * Protobuf contract for the person who posted a job: an id, a first and last name and a headline,
 * nested as JobTM.JobPoster.
 */
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class JobPosterTM
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string FirstName { get; set; }

        [ProtoMember(3)]
        public string LastName { get; set; }

        [ProtoMember(4)]
        public string Headline { get; set; }
    }
}
