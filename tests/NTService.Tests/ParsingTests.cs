/*
 * Unit tests for ParsingUtilities and MessageForwarder. DeserializeEvents accepts an object with
 * an events array or a bare array, and turns any other text into one event with a Message field.
 * GetMessageFields uses a message holding a JSON object as the fields, else returns the event
 * itself. AttachAndCheckForwardedIP adds this host to ForwardedBy and reports true when it is
 * already there. ForwardViaLogging logs only when ALLOW_FORWARDING is "true", falling back to
 * Information for an unknown level.
 */
using System.Collections.Generic;
using Meldanix.Diagnostics.NTService;
using Meldanix.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NTService.Tests
{
    public class ParsingTests
    {
        [Theory]
        [InlineData("{\"events\":[{\"A\":\"1\"},{\"A\":\"2\"}]}", 2, "A", "1")]
        [InlineData("[{\"A\":\"3\"}]", 1, "A", "3")]
        [InlineData("plain text", 1, "Message", "plain text")]
        public void DeserializeEvents_ReadsObjectOrArrayAndTakesAnythingElseAsOneMessage(string text, int count, string key, string value)
        {
            var events = ParsingUtilities.DeserializeEvents(text);

            Assert.Equal(count, events.Length);
            // Only the first event's value is checked; the count covers the rest.
            Assert.Equal(value, events[0][key]);
        }

        [Theory]
        [InlineData("RenderedMessage", "{\"X\":\"1\"}", true)]
        [InlineData("Message", "{\"X\":\"1\"}", true)]
        [InlineData("RenderedMessage", "plain", false)]
        [InlineData("RenderedMessage", "{\"X\":", false)]
        public void GetMessageFields_UsesAJsonMessageElseTheEvent(string key, string message, bool inner)
        {
            var logEvent = new Dictionary<string, object> { { key, message } };

            var fields = ParsingUtilities.GetMessageFields(logEvent);

            if (inner)
            {
                // The fields come from the parsed message, whichever of the two keys held it.
                Assert.Equal("1", fields["X"]);
            }
            else
            {
                // Same checks identity: the event dictionary itself comes back, not a copy.
                Assert.Same(logEvent, fields);
            }
        }

        [Theory]
        [InlineData(null, false, 1)]
        [InlineData("10.1.1.1", false, 2)]
        [InlineData("HOST", true, 1)]
        public void AttachAndCheckForwardedIP_AddsThisHostAndSpotsALoop(string forwardedBy, bool seen, int count)
        {
            // This is the address the forwarder appends; the "HOST" case seeds the list with it to
            // simulate a loop.
            var hostIp = OnBaseContext.Current.UserIPAddress;
            var fields = new Dictionary<string, object>();
            if (forwardedBy != null)
            {
                // ForwardedBy arrives as a JArray, as from JSON; after the call it is a HashSet,
                // per the cast below.
                fields[Constants.FORWARDED_BY] = new JArray(forwardedBy == "HOST" ? hostIp : forwardedBy);
            }

            // The nulls are enough because this call needs none of the constructor's dependencies.
            Assert.Equal(seen, new MessageForwarder(null, null, null).AttachAndCheckForwardedIP(fields));
            if (!seen)
            {
                var set = (HashSet<string>)fields[Constants.FORWARDED_BY];
                Assert.Equal(count, set.Count);
                Assert.Contains(hostIp, set);
            }
        }

        [Theory]
        [InlineData("true", "Error", 1, LogLevel.Error)]
        [InlineData("true", "Bogus", 1, LogLevel.Information)]
        [InlineData("false", "Error", 0, LogLevel.None)]
        public void ForwardViaLogging_TakesAValidLevelOnlyWhenAllowed(string allow, string level, int count, LogLevel expected)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { { Constants.ALLOW_FORWARDING, allow } }).Build();
            var log = new CaptureLogger();

            // One event in a bare JSON array, with the level as text.
            new MessageForwarder(configuration, null, log).ForwardViaLogging("[{\"LogLevel\":\"" + level + "\",\"Message\":\"m\"}]");

            Assert.Equal(count, log.Events.Count);
            if (count > 0)
            {
                Assert.True(log.Events.TryPeek(out var logged));
                Assert.Equal(expected, logged.Level);
                // The level field is rewritten to the level used, so "Bogus" reads back as
                // "Information".
                Assert.Equal(expected.ToString(), logged.Fields[Constants.LOG_LEVEL].ToString());
            }
        }
    }
}
