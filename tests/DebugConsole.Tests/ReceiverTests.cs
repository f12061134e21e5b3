using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Meldanix.Diagnostics.DebugConsole.Receivers;
using Xunit;

namespace DebugConsole.Tests
{
    // Machine > Server > Connect/Disconnect: the console's receiver against the NT service.
    public class ReceiverTests
    {
        [Fact]
        public void ConnectsRelaysReconnectsWhenTheServiceIsLostAndDisconnects()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port, body = "{\"events\":[]}", received = null;
            free.Stop();
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string dll = Path.Combine(bin, "../../../../../003_MeldanixDiagnosticsNTService/bin", Path.GetFileName(Path.GetDirectoryName(bin)), "net10.0/MeldanixDiagnosticsNTService.dll");
            ManualResetEventSlim connected = new ManualResetEventSlim(), message = new ManualResetEventSlim(), disconnected = new ManualResetEventSlim();

            using (Process service = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --console --urls={url}") { UseShellExecute = false }))
            using (RemoteDiagnosticsMessageReceiver receiver = new RemoteDiagnosticsMessageReceiver(url,
                a => { received = a.Message; message.Set(); }, a => disconnected.Set(), a => connected.Set()))
            {
                try
                {
                    for (int attempt = 0; ; attempt++)
                    {
                        try { receiver.Start().Wait(); break; }
                        catch (AggregateException) when (attempt < 100) { Thread.Sleep(200); }
                    }
                    Assert.True(receiver.IsConnected && connected.IsSet);

                    new WebClient().UploadString(url, body);
                    Assert.True(message.Wait(15000));
                    Assert.Equal(body, received);

                    connected.Reset();
                    service.Kill();
                    service.WaitForExit();
                    Assert.True(connected.Wait(15000) && receiver.IsReconnecting);

                    receiver.Stop().Wait();
                    Assert.True(disconnected.Wait(15000));
                }
                finally { if (!service.HasExited) service.Kill(); }
            }
        }
    }
}
