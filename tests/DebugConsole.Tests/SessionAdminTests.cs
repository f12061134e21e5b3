/*
 * Drives the application server sessions window against a stub server run as a separate dotnet
 * process, and against a port where nothing listens. The first test writes three session lines to
 * a temp file and starts the stub on a free loopback port to serve them. It then opens the window
 * through Open, refreshes until rows appear, disconnects the second session and checks what is
 * left. The second test opens the window on an unused port and expects the connection error text
 * and an empty list. Open writes the service URL setting before it creates and shows the window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Properties;
using Meldanix.Localization;
using Xunit;

namespace DebugConsole.Tests
{
    // Tools > View Application Server Sessions: the sessions window against stubs/SessionAdminServer.
    public class SessionAdminTests
    {
        [Fact]
        public void ListsSessionsAndDisconnectsTheSelectedOne()
        {
            string sessionsFile = Path.GetTempFileName();
            // The first field of each line becomes the list item text and the second is the
            // session id read back from SubItems[1].
            File.WriteAllLines(sessionsFile, new[] {
                "alice,s-1,2026-12-13T20:55:00,00:05:00",
                "bob,s-2,2026-12-13T20:40:12,00:19:48",
                "carol,s-3,2026-12-13T19:58:30,01:01:30" });
            int port = FreePort();
            // With a bin/<configuration>/<framework> output layout, the parent folder's name is
            // the build configuration, so the stub is looked up under the same configuration; five
            // levels up from the output folder is the folder holding tests and stubs.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string configuration = Path.GetFileName(Path.GetDirectoryName(baseDir));
            string dll = Path.GetFullPath(Path.Combine(baseDir, "../../../../../stubs/SessionAdminServer/bin",
                configuration, "net10.0/SessionAdminServer.dll"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet",
                $"\"{dll}\" \"{sessionsFile}\" --urls http://127.0.0.1:{port}") { UseShellExecute = false };
            // This is the Logging:LogLevel:Default setting in environment form, which keeps the
            // stub's console output to warnings and above.
            start.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";

            // The window is opened straight after the process starts, so its first load can happen
            // before the stub listens; the loop below covers that.
            using (Process server = Process.Start(start))
            using (AppServerSessions form = Open(port))
            {
                try
                {
                    ListView sessions = (ListView)form.Controls.Find("lvSessions", true).Single();
                    // Refresh until the server answers.
                    for (int attempt = 0; sessions.Items.Count == 0 && attempt < 100; attempt++)
                    {
                        // At most 100 attempts 200 ms apart, about 20 seconds, before the
                        // assertion below fails on an empty list.
                        Thread.Sleep(200);
                        ((Button)form.Controls.Find("btnRefresh", true).Single()).PerformClick();
                    }
                    Assert.Equal(new[] { "alice", "bob", "carol" }, sessions.Items.Cast<ListViewItem>().Select(i => i.Text));

                    // Item 1 is bob's session s-2; after the disconnect only s-1 and s-3 should
                    // remain.
                    sessions.Items[1].Selected = true;
                    ((Button)form.Controls.Find("btnDisconnect", true).Single()).PerformClick();

                    Assert.Equal(new[] { "s-1", "s-3" }, sessions.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                    // An empty status label means the disconnect reported no error.
                    Assert.Equal("", form.Controls.Find("lblStatus", true).Single().Text);
                }
                finally
                {
                    // Kept in finally so a failed assertion still stops the stub and removes the
                    // temp file.
                    server.Kill();
                    File.Delete(sessionsFile);
                }
            }
        }

        [Fact]
        public void WindowShowsConnectionErrorWhenServerIsNotReachable()
        {
            using (AppServerSessions form = Open(FreePort()))
            {
                // Nothing refreshes here, so the failed load already happened while Open created
                // and showed the window.
                Assert.Equal(Strings.GetString("STR_APP_SERVER_CONNECTION_ERROR"), form.Controls.Find("lblStatus", true).Single().Text);
                Assert.Empty(((ListView)form.Controls.Find("lvSessions", true).Single()).Items);
            }
        }

        // Points the window's setting at the port and opens it as the Tools menu does.
        private static AppServerSessions Open(int port)
        {
            // The setting is written in memory for this process only; host and port change per
            // test, while the service path stays fixed.
            Settings.Default["DiagnosticsConsole_SessionAdminService_SessionAdmin"] = $"http://127.0.0.1:{port}/AppServer/Admin/SessionAdmin.asmx";
            AppServerSessions form = new AppServerSessions();
            form.Show();
            return form;
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped again so the port can
            // be handed to the server or window.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
