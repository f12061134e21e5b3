using Meldanix.Diagnostics.NTService.Controllers;
using Meldanix.Logging;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Meldanix.Diagnostics.NTService
{
    public interface IMessageForwarder
    {
        /// <summary>
        /// Forwards a message to logging and SignalR
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task ForwardMessage(string message);
        /// <summary>
        /// forwards a message via SignalR
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task ForwardViaSignalR(string message);

        /// <summary>
        /// forwards a message via logging
        /// </summary>
        /// <param name="message"></param>
        void ForwardViaLogging(string message);
    }

    public class MessageForwarder : IMessageForwarder
    {
        private readonly IHubContext<ForwarderHub> _hubContext;
        private readonly ILogger _logger;
        private readonly IConfiguration _configuration;

        public MessageForwarder(IConfiguration configuration, IHubContext<ForwarderHub> hubContext, ILogger logger)
        {
            _configuration = configuration;
            _hubContext = hubContext;
            _logger = logger;
        }

        /// <summary>
        /// Forwards a message
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task ForwardMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                await ForwardViaSignalR(message);
                ForwardViaLogging(message);
            }
        }

        /// <summary>
        /// Forwards a message via SignalR to clients
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task ForwardViaSignalR(string message)
        {
            var allowDiagnostics = _configuration.GetValue<bool>(Constants.ALLOW_DIAGNOSTICS_CONSOLE, true);
            if (allowDiagnostics)
            {
                await _hubContext.Clients.All.SendAsync(Constants.RECEIVE_MESSAGE, message);
            }
        }

        /// <summary>
        /// Forwards a message via OnBase Logging
        /// </summary>
        /// <param name="message"></param>
        public void ForwardViaLogging(string message)
        {
            var allowForwarding = _configuration.GetValue<bool>(Constants.ALLOW_FORWARDING, false);
            if (allowForwarding)
            {
                var messages = ParsingUtilities.DeserializeEvents(message);
                foreach (var logEvent in messages)
                {
                    var fields = ParsingUtilities.GetMessageFields(logEvent: logEvent);
                    //Grab log level if exists
                    var logLevel = LogLevel.Information;
                    if (fields.ContainsKey(Constants.LOG_LEVEL) && !string.IsNullOrWhiteSpace(fields[Constants.LOG_LEVEL]?.ToString()) && System.Enum.TryParse(fields[Constants.LOG_LEVEL].ToString(), out LogLevel parsedLevel))
                    {
                        logLevel = parsedLevel;
                    }
                    else
                    {
                        fields[Constants.LOG_LEVEL] = logLevel;
                    }

                    fields.TryAdd(Constants.PROFILE, "undefined");

                    if (AttachAndCheckForwardedIP(fields))
                    {
                        //This forwarded event has already been sent before. Don't send to db logging.
                        continue;
                    }

                    var oldContext = OnBaseContext.Current;
                    OnBaseContext.Current = new EmptyContext(null, null, null, 0);

                    _logger.Log(logLevel, new EventId(), fields, null, (s, e) => null);

                    OnBaseContext.Current = oldContext;
                }
            }
        }

        /// <summary>
        /// adds the IP address of this server to the set of ForwardedBy constants, then checks to ensure it wasn't forwarded by this server already
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        internal bool AttachAndCheckForwardedIP(Dictionary<string, object> fields)
        {
            var serverIp = OnBaseContext.Current.UserIPAddress;
            HashSet<string> forwardedBy = null;
            if (fields.TryGetValue(Constants.FORWARDED_BY, out object existingForwards))
            {
                //convert to set
                forwardedBy = (existingForwards as JArray)?.ToObject<HashSet<string>>();
                if (forwardedBy?.Contains(serverIp) == true)
                {
                    return true;
                }
            }

            forwardedBy = forwardedBy ?? new HashSet<string>();
            forwardedBy.Add(serverIp);

            fields[Constants.FORWARDED_BY] = forwardedBy;

            return false;
        }
    }
}
