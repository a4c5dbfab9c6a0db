/*
 * Checks, through Newtonsoft.Json, the custom converters and numeric field types of the DTO
 * models: reading Twitter timestamps under another culture, keeping fractional and 64-bit numbers,
 * and the month/day/year birthday format with its fallback to the default date.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using RALLENIX.DTO.Model.Facebook;
using RALLENIX.DTO.Model.Facebook.Helpers;
using RALLENIX.DTO.Model.Twitter;
using Xunit;

namespace RALLENIX.DTO.Tests
{
    public class TwitterDateTimeConverterTests
    {
        [Fact]
        public void MalformedTwitterDateIsRejected()
        {
            // Text that is not in the Twitter timestamp format must throw FormatException instead
            // of yielding a date.
            Assert.Throws<FormatException>(() => JsonConvert.DeserializeObject<TwDirectMessage>("{\"created_at\":\"yesterday\"}"));
        }

        [Fact]
        public void TwitterDateIsReadUnderANonEnglishCulture()
        {
            var saved = CultureInfo.CurrentCulture;
            // Under ru-RU the day and month names differ from the English ones in the timestamp,
            // so parsing must not follow the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                var dm = JsonConvert.DeserializeObject<TwDirectMessage>("{\"created_at\":\"Wed Aug 27 13:08:45 +0000 2008\"}");
                // The +0000 offset means 13:08:45 UTC. ToUniversalTime makes the comparison
                // independent of the machine's time zone.
                Assert.Equal(new DateTime(2008, 8, 27, 13, 8, 45), dm.created_at.ToUniversalTime());
            }
            finally
            {
                // Restored even when the assertion fails, so later tests run under the saved
                // culture.
                CultureInfo.CurrentCulture = saved;
            }
        }
    }

    public class NetworkNumberTests
    {
        [Fact]
        public void HalfHourTimezoneAndLongCursorsAreRead()
        {
            // The value 5.5 checks that timezone keeps its fractional part.
            Assert.Equal(5.5, JsonConvert.DeserializeObject<FbUser>("{\"timezone\":5.5}").timezone);
            // Both cursors lie outside the Int32 range, so they need a 64-bit field. The negative
            // one also checks the sign.
            var ids = JsonConvert.DeserializeObject<TwUsersIds>("{\"next_cursor\":1489467234237774933,\"previous_cursor\":-1489467234237774933}");
            Assert.Equal((1489467234237774933, -1489467234237774933), (ids.next_cursor, ids.previous_cursor));
        }
    }

    public class BirthdayDateTimeConverterTests
    {
        private static readonly JsonConverter Converter = new BirthdayDateTimeConverter();

        [Fact]
        public void ReadsAndWritesMonthDayYear()
        {
            Assert.Equal(new DateTime(1990, 3, 14), JsonConvert.DeserializeObject<DateTime>("\"03/14/1990\"", Converter));
            // Writing drops the time of day, so a value at 10:30 is written as the bare date.
            Assert.Equal("\"03/14/1990\"", JsonConvert.SerializeObject(new DateTime(1990, 3, 14, 10, 30, 0), Converter));
        }

        [Theory]
        [InlineData("\"14/03/1990\"")]
        [InlineData("19900314")]
        public void UnreadableBirthdayBecomesDefault(string json)
        {
            // Day-first text and a bare number both give default(DateTime) instead of throwing.
            Assert.Equal(default(DateTime), JsonConvert.DeserializeObject<DateTime>(json, Converter));
        }
    }
}
