/*
 * Checks that UpdateDataTM survives a round trip through Serialize and Deserialize field by field,
 * including the list in Data.
 */
using System.Collections.Generic;
using RALLENIX.DTO.Model;
using Xunit;

namespace RALLENIX.DTO.Tests
{
    public class UpdateDataTMTests
    {
        [Fact]
        public void SerializeThenDeserializeGivesTheSameData()
        {
            // The empty middle entry in Data checks that an empty item is neither dropped nor
            // merged with its neighbours.
            var data = new UpdateDataTM { Id = "1", PageId = "p2", IMEI = "356938035643809", Address = "Kyiv", Data = new List<string> { "a", "", "c" } };

            var copy = UpdateDataTM.Deserialize(data.Serialize());

            Assert.Equal(data.Id, copy.Id);
            Assert.Equal(data.PageId, copy.PageId);
            Assert.Equal(data.IMEI, copy.IMEI);
            Assert.Equal(data.Address, copy.Address);
            Assert.Equal(data.Data, copy.Data);
        }
    }
}
