using System;
using Microsoft.AspNetCore.SignalR.Client;

namespace Meldanix.Diagnostics.DebugConsole.Receivers {
    /// <summary>
    /// Simple class to allow for passing of a string message
    /// </summary>
    public class MessageReceivedArgs : EventArgs {
        public string Message;
    }

    /// <summary>
    /// Simple class to allow for passing of a disconnect event
    /// </summary>
    public class DisconnectEventArg : EventArgs {
        public bool Disconnect;
    }

    /// <summary>
    /// Preference Object used to allow SignalR to auto-reconnect with a given set of delays
    /// </summary>
    public class PreferenceBasedRetryPolicy : IRetryPolicy {
        /// <summary>
        /// The delay grows linearly. With TimeIncrease 5, retries wait 0, 5, 10, ... seconds.
        /// Returning null after TotalRetries attempts stops reconnecting. Preferences are read on
        /// each call, so changes apply to the next retry.
        /// </summary>
        public TimeSpan? NextRetryDelay(RetryContext retryContext) {
            if (retryContext.PreviousRetryCount < Preferences.Default.TotalRetries) {
                return TimeSpan.FromSeconds(retryContext.PreviousRetryCount * Preferences.Default.TimeIncrease);
            } else {
                return null;
            }
        }
    }
}
