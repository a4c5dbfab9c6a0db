/*
 * Protobuf update payload with Id, PageId, IMEI, Address and a list of strings, plus helpers that
 * turn an instance into bytes and back with protobuf-net.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace RALLENIX.DTO.Model
{
    [ProtoContract]
    public class UpdateDataTM
    {
        [ProtoMember(1)]
        public String Id { get; set; }

        [ProtoMember(2)]
        public String PageId { get; set; }

        [ProtoMember(3)]
        public String IMEI { get; set; }

        [ProtoMember(4)]
        public String Address { get; set; }

        [ProtoMember(5)]
        public List<String> Data { get; set; }

        /// <summary>
        /// Serializer writes only the members marked with ProtoMember into the memory stream, and
        /// ToArray copies out exactly the bytes written.
        /// </summary>
        public byte[] Serialize()
        {
            using (var ms = new System.IO.MemoryStream())
            {
                Serializer.Serialize(ms, this);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// data should be bytes produced by Serialize. The Data list comes back null if it was
        /// empty or null when the instance was serialized.
        /// </summary>
        public static UpdateDataTM Deserialize(byte[] data)
        {
            using (var ms = new System.IO.MemoryStream(data))
            {
                return Serializer.Deserialize<UpdateDataTM>(ms);
            }
        }
    }
}
