using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;

namespace Meldanix.Diagnostics.DebugConsole.Receivers {
    /// <summary>
    /// Receives the NT service's messages over its SignalR hub at address + "/forwarderHub" and
    /// reconnects by the PreferenceBasedRetryPolicy when the connection is lost.
    /// </summary>
    public class RemoteDiagnosticsMessageReceiver : IDisposable {
        private readonly HubConnection _connection;
        private readonly ConnectEventHandler _connect;

        public RemoteDiagnosticsMessageReceiver(string address, LoggingMessageEventHandler message, DisconnectEventHandler disconnect, ConnectEventHandler connect) {
            Address = address;
            _connect = connect;
            _connection = new HubConnectionBuilder()
                .WithUrl(address + "/forwarderHub")
                .WithAutomaticReconnect(new PreferenceBasedRetryPolicy())
                .Build();

            _connection.On<string>("ReceiveMessage", text => message(new MessageReceivedArgs { Message = text }));
            _connection.Closed += error => {
                disconnect(new DisconnectEventArg { Disconnect = true });
                return Task.CompletedTask;
            };
            _connection.Reconnecting += error => {
                connect(EventArgs.Empty);
                return Task.CompletedTask;
            };
            _connection.Reconnected += connectionId => {
                connect(EventArgs.Empty);
                return Task.CompletedTask;
            };
        }

        public string Address { get; private set; }

        public bool IsConnected {
            get { return _connection.State == HubConnectionState.Connected; }
        }

        public bool IsReconnecting {
            get { return _connection.State == HubConnectionState.Reconnecting; }
        }

        /// <summary>
        /// Raises the connect event once connected, so the status bar shows the new state.
        /// </summary>
        public async Task Start() {
            await _connection.StartAsync();
            _connect(EventArgs.Empty);
        }

        public Task Stop() {
            return _connection.StopAsync();
        }

        /// <summary>
        /// Not waited on: the disconnect handler may need the UI thread that disposes.
        /// </summary>
        public void Dispose() {
            _connection.DisposeAsync();
        }
    }
}
