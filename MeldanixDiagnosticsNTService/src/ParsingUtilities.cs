/*
 * Turns posted text into log events and chooses the fields to log for each one. DeserializeEvents
 * accepts a JSON array of events, or an object with an "events" array, and wraps any other text as
 * one event under "Message". GetMessageFields then returns the event's own dictionary, or the
 * fields of its message when that message is itself a JSON object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Meldanix.Diagnostics.NTService
{
    public class ParsingUtilities
    {
        #region internal methods

        internal static Dictionary<string, object> GetMessageFields(Dictionary<string, object> logEvent)
        {
            // RenderedMessage is tried first and Message second. If neither exists, message is
            // null and the event itself is returned.
            if (!logEvent.TryGetValue("RenderedMessage", out object message))
            {
                //For Rolling File Sink
                logEvent.TryGetValue("Message", out message);
            }

            var messageText = message?.ToString();

            try
            {
                //If the rendered message is json, deserialize it
                if (messageText?.StartsWith("{\"") == true)
                {                    
                    // A message such as {"LogLevel":"Warning"} becomes the whole field set. If the
                    // JSON is malformed, the catch block returns the event instead.
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(messageText);
                }
                else
                {
                    return logEvent;
                }
            }
            catch
            {
                return logEvent;
            }
        }

        internal static Dictionary<string, object>[] DeserializeEvents(string messageText)
        {
            try
            {
                // Only the first character decides the shape. Text with leading whitespace before
                // '[' goes to the object branch.
                if(messageText[0] == '[')
                {
                    return JArray.Parse(messageText).ToObject<Dictionary<string, object>[]>();
                }
                else
                {
                    var messageJson = JObject.Parse(messageText);
                    var events = messageJson["events"];
                    return events.ToObject<Dictionary<string, object>[]>();
                }                
            }
            catch
            {
                // Unparsable text, an object with no events property, and empty input all end
                // here, because indexing [0] throws on empty input. In each case the raw text is
                // still logged as one event.
                return new Dictionary<string, object>[] {
                        new Dictionary<string, object>() {
                            { "Message", messageText }
                        }
                    };
            }
        }

        #endregion
    }
}
