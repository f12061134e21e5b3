/*
 * Delegate type for message handlers, which receive a MessageReceivedArgs.
 */
namespace Meldanix.Diagnostics.DebugConsole.Receivers
{
    public delegate void LoggingMessageEventHandler(MessageReceivedArgs args);
}
