/*
 * Protobuf contract for a company, carried in SearchResultTM.companies and as JobTM.Company. It
 * holds identity, type, size, industry, ticker, photo and headline, plus the AccountId and SnType
 * it is tagged with.
 */
using System;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class CompanyTM
    {
        [ProtoMember(1)]
        public string Id { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public string Type { get; set; }
        [ProtoMember(4)]
        public string Size { get; set; }
        [ProtoMember(5)]
        public string Industry { get; set; }
        [ProtoMember(6)]
        public string Ticker { get; set; }
        /// <summary>
        /// Unlike fields 1 to 6, fields 7 to 10 are virtual, so a subclass can override them.
        /// </summary>
        [ProtoMember(7)]
        public virtual PhotoTM Photo { get; set; }
        [ProtoMember(8)]
        public virtual int AccountId { get; set; }
        [ProtoMember(9)]
        public virtual string SnType { get; set; }
        [ProtoMember(10)]
        public virtual String Headline { get; set; }
    }
}
