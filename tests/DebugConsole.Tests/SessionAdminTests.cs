using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.SessionAdminService;
using Meldanix.Localization;
using Xunit;

namespace DebugConsole.Tests
{
    // Tools > View Application Server Sessions: the SOAP proxy against stubs/SessionAdminServer.
    public class SessionAdminTests
    {
        [Fact]
        public void ListsSessionsAndDisconnectsTheSelectedOne()
        {
            string sessionsFile = Path.GetTempFileName();
            File.WriteAllLines(sessionsFile, new[] {
                "alice,s-1,2026-12-13T20:55:00,00:05:00",
                "bob,s-2,2026-12-13T20:40:12,00:19:48",
                "carol,s-3,2026-12-13T19:58:30,01:01:30" });
            int port = FreePort();
            string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string configuration = Path.GetFileName(Path.GetDirectoryName(baseDir));
            string dll = Path.GetFullPath(Path.Combine(baseDir, "../../../../../stubs/SessionAdminServer/bin",
                configuration, "net10.0/SessionAdminServer.dll"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet",
                $"\"{dll}\" \"{sessionsFile}\" --urls http://127.0.0.1:{port}") { UseShellExecute = false };
            start.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";

            using (Process server = Process.Start(start))
            using (SessionAdmin admin = new SessionAdmin())
            {
                try
                {
                    admin.Url = $"http://127.0.0.1:{port}/AppServer/Admin/SessionAdmin.asmx";
                    SessionInformation[] sessions = WaitForSessions(admin);

                    Assert.Equal(new[] { "alice", "bob", "carol" }, sessions.Select(s => s.UserName));
                    Assert.Equal(new DateTime(2026, 12, 13, 20, 40, 12), sessions[1].LastAccessed);
                    Assert.Equal("00:19:48", sessions[1].IdleTime);

                    SessionInformation[] left = admin.DisconnectSessions(new[] { "s-2" });

                    Assert.Equal(new[] { "s-1", "s-3" }, left.Select(s => s.SessionID));
                    Assert.Equal(new[] { "s-1", "s-3" }, admin.GetActiveSessions().Select(s => s.SessionID));
                }
                finally
                {
                    server.Kill();
                    File.Delete(sessionsFile);
                }
            }
        }

        [Fact]
        public void WindowShowsConnectionErrorWhenServerIsNotReachable()
        {
            // The test host has no App.config, so the setting keeps its default address, where
            // nothing listens here.
            using (AppServerSessions form = new AppServerSessions())
            {
                form.Show();

                Assert.Equal(Strings.GetString("STR_APP_SERVER_CONNECTION_ERROR"), form.Controls.Find("lblStatus", true).Single().Text);
                Assert.Empty(((ListView)form.Controls.Find("lvSessions", true).Single()).Items);
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static SessionInformation[] WaitForSessions(SessionAdmin admin)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return admin.GetActiveSessions();
                }
                catch (WebException) when (attempt < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }
    }
}
