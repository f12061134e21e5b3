/*
 * Delegate type for disconnect handlers, which receive a DisconnectEventArg.
 */
namespace Meldanix.Diagnostics.DebugConsole.Receivers
{
    public delegate void DisconnectEventHandler(DisconnectEventArg args);
}
