/*
 * Tests the two static steps that turn a hub payload into grid rows. DeserializeEvents splits a
 * JSON string into one dictionary per event. GetMessageFields turns such a dictionary into the
 * fields a tab shows and adds an integer __UNIQUEID__. Text that cannot be parsed still yields a
 * row on the "undefined" profile, and GetIndexForTimestamp places rows by time.
 */
using System;
using System.Collections.Generic;
using Meldanix.Diagnostics.DebugConsole;
using Xunit;

namespace DebugConsole.Tests
{
    /// <summary>
    /// DeserializeEvents and GetMessageFields, the console's parsing of hub payloads.
    /// </summary>
    public class DiagnosticsConsoleMessageTests
    {
        /// <summary>
        /// An object holding an "events" array and a bare array give the same single event. The
        /// timestamp string comes back as a DateTimeOffset that keeps its +01:00 offset, not as
        /// text.
        /// </summary>
        [Theory]
        [InlineData("{\"events\":[{\"Profile\":\"Web\",\"Timestamp\":\"2026-12-13T10:00:00+01:00\"}]}")]
        [InlineData("[{\"Profile\":\"Web\",\"Timestamp\":\"2026-12-13T10:00:00+01:00\"}]")]
        public void ObjectWithEventsAndBareArrayAreRead(string payload)
        {
            Dictionary<string, object> logEvent = Assert.Single(DiagnosticsConsole.DeserializeEvents(payload));

            Assert.Equal("Web", logEvent["Profile"]);
            Assert.Equal(new DateTimeOffset(2026, 12, 13, 10, 0, 0, TimeSpan.FromHours(1)), logEvent["Timestamp"]);
        }

        [Fact]
        public void UnreadablePayloadLandsOnUndefinedTab()
        {
            const string payload = "not json";
            // Text that is not JSON still becomes exactly one event, and that event holds the raw
            // payload.
            Dictionary<string, object> logEvent = Assert.Single(DiagnosticsConsole.DeserializeEvents(payload));
            Dictionary<string, object> fields = DiagnosticsConsole.GetMessageFields(logEvent);

            Assert.Equal("undefined", fields["Profile"]);
            Assert.Equal(payload, fields["Message"]);
        }

        [Fact]
        public void JsonRenderedMessageReplacesTheEventsKeys()
        {
            // When RenderedMessage holds JSON, its keys replace the event's own: Profile changes
            // from Outer to Inner. RenderedMessage itself is removed from the result.
            Dictionary<string, object> fields = DiagnosticsConsole.GetMessageFields(new Dictionary<string, object>
            {
                { "Profile", "Outer" },
                { "RenderedMessage", "{\"Profile\":\"Inner\",\"Text\":\"x\"}" }
            });

            Assert.Equal("Inner", fields["Profile"]);
            Assert.False(fields.ContainsKey("RenderedMessage"));
            Assert.IsType<int>(fields["__UNIQUEID__"]);
        }

        [Theory]
        [InlineData("RenderedMessage")]
        [InlineData("Message")]
        public void BrokenJsonMessageKeepsTheEventUnderUndefined(string key)
        {
            // Text that starts like JSON but fails to parse is kept unchanged under its own key,
            // whether that is RenderedMessage or Message. The profile then falls back to
            // "undefined".
            Dictionary<string, object> fields = DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { key, "{broken" } });

            Assert.Equal("undefined", fields["Profile"]);
            Assert.Equal("{broken", fields[key]);
        }

        [Fact]
        public void TimestampsAreIndexedInOrderAndIdsGrow()
        {
            // The later event is handled first yet gets the smaller id, which shows ids grow with
            // each call whatever the timestamps.
            DateTimeOffset late = new DateTimeOffset(2999, 1, 1, 0, 0, 2, TimeSpan.Zero);
            Dictionary<string, object> second = DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Timestamp", late } });
            Dictionary<string, object> first = DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Timestamp", late.AddSeconds(-1) } });

            Assert.True((int)first["__UNIQUEID__"] > (int)second["__UNIQUEID__"]);
            // GetIndexForTimestamp orders by time, not by arrival. The earlier event's index is
            // exactly one below the later event's, even though the earlier event has the larger
            // id.
            Assert.Equal(
                DiagnosticsConsole.GetIndexForTimestamp(late.AddSeconds(-1), (int)first["__UNIQUEID__"]) + 1,
                DiagnosticsConsole.GetIndexForTimestamp(late, (int)second["__UNIQUEID__"]));
        }
    }
}
