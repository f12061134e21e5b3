/*
 * Delegate type for connection handlers, which receive only plain EventArgs.
 */
using System;

namespace Meldanix.Diagnostics.DebugConsole.Receivers
{
    public delegate void ConnectEventHandler(EventArgs args);
}
