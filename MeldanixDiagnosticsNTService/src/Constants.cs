/*
 * String keys and names used across the service: configuration keys read from appsettings.json,
 * the console-mode switch, field names added to forwarded log events, the SignalR client method
 * name and the logging profile name.
 */
namespace Meldanix.Diagnostics.NTService
{
    public class Constants
    {
        public const string APPSETTINGS = "appsettings.json";
        public const string ALLOW_DIAGNOSTICS_CONSOLE = "AllowDiagnosticsConsole";
        public const string ALLOW_FORWARDING = "AllowForwarding";
        /// <summary>
        /// When it is present, Main runs the host in the console instead of as a service and
        /// removes this flag from the arguments.
        /// </summary>
        public const string CONSOLE_KEY = "--console";
        public const string BINDIP_KEY = "BindIP";
        public const string PORT_KEY = "Port";

        public const string LOG_LEVEL = "LogLevel";
        public const string PROFILE = "Profile";
        public const string FORWARDED_BY = "ForwardedBy";
        public const string RECEIVE_MESSAGE = "ReceiveMessage";
        public const string FORWARDER_PROFILE = "diagnostics.forwarder";
    }
}
