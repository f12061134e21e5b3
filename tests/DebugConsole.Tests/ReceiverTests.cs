/*
 * Starts the separate diagnostics service with dotnet on a free loopback port and tests the
 * console's RemoteDiagnosticsMessageReceiver against it. One test drives the receiver directly
 * through connect, relay of a posted body, reconnection after the service is killed, and stop. The
 * other drives a console window through Machine > Server to move from one running service to a
 * second. Both tests kill their services in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Receivers;
using Xunit;

namespace DebugConsole.Tests
{
    // Machine > Server > Connect/Disconnect and Change Server: the console's receiver against the NT service.
    public class ReceiverTests
    {
        private static Process StartService(out string url)
        {
            // A listener bound to port 0 is given a free port by the operating system. The port is
            // read, then released so the service can bind to it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // For a base directory such as .../bin/Debug/net10.0, GetDirectoryName gives
            // .../bin/Debug and GetFileName gives Debug. The service's build output is then looked
            // up under that same configuration folder.
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string dll = Path.Combine(bin, "../../../../../MeldanixDiagnosticsNTService/bin", Path.GetFileName(Path.GetDirectoryName(bin)), "net10.0/MeldanixDiagnosticsNTService.dll");
            Process service = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --console --urls={url}") { UseShellExecute = false });
            // Back once the service takes a post.
            for (int attempt = 0; ; attempt++)
            {
                // Posting an empty events list checks that the service is ready. The exception
                // filter retries up to 100 failures, 200 ms apart, about 20 seconds in all. After
                // that, the WebException escapes and fails the test.
                try { new WebClient().UploadString(url, "{\"events\":[]}"); return service; }
                catch (WebException) when (attempt < 100) { Thread.Sleep(200); }
            }
        }

        [Fact]
        public void ConnectsRelaysReconnectsWhenTheServiceIsLostAndDisconnects()
        {
            string body = "{\"events\":[]}", received = null;
            // The three events are set by the message, disconnect and connect callbacks, in the
            // order the receiver's constructor takes them.
            ManualResetEventSlim connected = new ManualResetEventSlim(), message = new ManualResetEventSlim(), disconnected = new ManualResetEventSlim();

            using (Process service = StartService(out string url))
            using (RemoteDiagnosticsMessageReceiver receiver = new RemoteDiagnosticsMessageReceiver(url,
                a => { received = a.Message; message.Set(); }, a => disconnected.Set(), a => connected.Set()))
            {
                try
                {
                    // Once Start has completed, the receiver must report IsConnected and must
                    // already have called the connect callback.
                    receiver.Start().Wait();
                    Assert.True(receiver.IsConnected && connected.IsSet);

                    // The body posted to the service must reach the receiver unchanged as its
                    // message text.
                    new WebClient().UploadString(url, body);
                    Assert.True(message.Wait(15000));
                    Assert.Equal(body, received);

                    // connected is reset before the kill, so a later signal can only come from the
                    // reconnect path. IsReconnecting must be true at that point.
                    connected.Reset();
                    service.Kill();
                    service.WaitForExit();
                    Assert.True(connected.Wait(15000) && receiver.IsReconnecting);

                    // Stop is the expected way to disconnect and must raise the disconnect
                    // callback.
                    receiver.Stop().Wait();
                    Assert.True(disconnected.Wait(15000));
                }
                finally { if (!service.HasExited) service.Kill(); }
            }
        }

        // Posts the message to the service until the console's All tab shows it.
        private static bool Relayed(TabControl tabs, string url, string message)
        {
            UltraDataSource all = (UltraDataSource)((UltraMessageLogTab)tabs.TabPages["All"]).Table.DataSource;
            // Up to 100 rounds: post the message, let this thread's window handle pending messages
            // for about 200 ms, then look for the row. Failed posts are ignored and retried in the
            // next round.
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try { new WebClient().UploadString(url, "{\"events\":[{\"Profile\":\"Relay\",\"Message\":\"" + message + "\"}]}"); }
                catch (WebException) { }
                for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
                // The Message column is checked first because the All tab may not have it yet.
                if (all.Band.Columns.Exists("Message") && all.Rows.Cast<UltraDataRow>().Any(r => message.Equals(r["Message"])))
                    return true;
            }
            return false;
        }

        [Fact]
        public void ChangeServerConnectsTheConsoleToTheNewService()
        {
            using (Process first = StartService(out string firstUrl))
            using (Process second = StartService(out string secondUrl))
            {
                try
                {
                    // Own thread: the console names its thread.
                    Task.Factory.StartNew(() =>
                    {
                        using (DiagnosticsConsole console = new DiagnosticsConsole(new FilterProperties()))
                        {
                            IntPtr handle = console.Handle;
                            TabControl tabs = console.Controls.Find("tabControl", true).OfType<TabControl>().Single();
                            // Connects the console to the first service, then Relayed checks that
                            // a posted event reaches the All tab.
                            console.InitiateDiagnosticsClient(firstUrl, false);
                            Assert.True(Relayed(tabs, firstUrl, "first"));

                            ToolStripMenuItem machine = (ToolStripMenuItem)console.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Machine");
                            ToolStripMenuItem server = (ToolStripMenuItem)machine.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&Server");
                            // A timer in the address dialog's modal loop enters the second service and presses OK.
                            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
                            {
                                timer.Tick += (s, e) =>
                                {
                                    // Ticks before the dialog opens do nothing. Once it is open,
                                    // the second service's address goes into txtServer and OK is
                                    // pressed.
                                    ChangeDCMachine box = Application.OpenForms.OfType<ChangeDCMachine>().FirstOrDefault();
                                    if (box != null)
                                    {
                                        box.Controls["txtServer"].Text = secondUrl;
                                        ((Button)box.Controls["btnOK"]).PerformClick();
                                    }
                                };
                                timer.Start();
                                server.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Change &Server and Connect").PerformClick();
                            }
                            // A message posted to the second service reaching the All tab shows
                            // the console now listens there.
                            Assert.True(Relayed(tabs, secondUrl, "second"));

                            // Disconnect, so closing the console is an expected disconnect.
                            server.DropDownItems[0].PerformClick();
                        }
                    }, TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
                }
                finally
                {
                    // Both services are killed here even if the console part failed.
                    first.Kill();
                    second.Kill();
                }
            }
        }
    }
}
