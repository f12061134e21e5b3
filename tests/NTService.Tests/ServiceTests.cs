/*
 * End-to-end tests of the service that Program.CreateWebHostBuilder builds, started on Kestrel on
 * a free loopback port with a CaptureLogger added as a logging provider. Start picks the port and
 * stores the URL in _url, which Connect and Post rely on, so each test calls Start first. Connect
 * opens a SignalR connection to /forwarderHub and queues every ReceiveMessage payload, and Next
 * waits up to ten seconds for one. The tests cover the default URL, relaying POST bodies to every
 * client but skipping empty ones, a client's ForwardMessage reaching all clients, and forwarding
 * to logging set through the environment with no hub mapped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Meldanix.Diagnostics.NTService;
using Meldanix.Logging;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Xunit;

namespace NTService.Tests
{
    /// <summary>
    /// The service as Program builds it, on a real Kestrel on a free loopback port
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own logger and URL.
        /// </summary>
        private readonly CaptureLogger _log = new CaptureLogger();
        private string _url;

        private IWebHost Start(params string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The probe listener is stopped before the host starts, so Kestrel can bind the same
            // port.
            _url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // The --urls argument overrides the default localhost:8989 checked in the first test.
            var host = Program.CreateWebHostBuilder(args.Append($"--urls={_url}").ToArray())
                .ConfigureLogging(logging => logging.AddProvider(_log))
                .Build();
            host.Start();
            return host;
        }

        private async Task<(HubConnection Connection, BlockingCollection<string> Received)> Connect()
        {
            var received = new BlockingCollection<string>();
            var connection = new HubConnectionBuilder().WithUrl(_url + "/forwarderHub").Build();
            // Handlers run on SignalR's threads; the blocking collection hands the payloads over
            // to the test thread.
            connection.On<string>("ReceiveMessage", received.Add);
            await connection.StartAsync();
            return (connection, received);
        }

        private async Task<HttpStatusCode> Post(string body)
        {
            using (var client = new HttpClient())
            {
                // Bodies go to the root path as JSON content; only the status code is returned.
                return (await client.PostAsync(_url + "/", new StringContent(body, Encoding.UTF8, "application/json"))).StatusCode;
            }
        }

        private static string Next(BlockingCollection<string> received)
        {
            // Returns null on timeout, so a missing message fails the equality check instead of
            // hanging.
            return received.TryTake(out var message, TimeSpan.FromSeconds(10)) ? message : null;
        }

        [Fact]
        public async Task Start_ListensOn8989ByDefaultAndOnTheGivenUrl()
        {
            // GetSetting reads the configured URL from the builder without starting a host.
            Assert.Equal("http://localhost:8989", Program.CreateWebHostBuilder(new string[0]).GetSetting(WebHostDefaults.ServerUrlsKey));
            using (Start())
            {
                // Even a body that is not JSON gets 200 OK.
                Assert.Equal(HttpStatusCode.OK, await Post("x"));
            }
        }

        [Fact]
        public async Task Post_RelaysTheBodyToEveryClientAndAnEmptyBodyNot()
        {
            using (Start())
            {
                var first = await Connect();
                var second = await Connect();
                const string body = "{\"events\":[{\"Profile\":\"Web\",\"RenderedMessage\":\"hello\"}]}";

                await Post(body);
                Assert.Equal(body, Next(first.Received));
                Assert.Equal(body, Next(second.Received));

                // If the empty post were relayed, first's next message would be "" instead of
                // "next".
                await Post("");
                await Post("next");
                Assert.Equal("next", Next(first.Received));
                await first.Connection.DisposeAsync();
                await second.Connection.DisposeAsync();
            }
        }

        [Fact]
        public async Task HubForwardMessage_ReachesEveryClient()
        {
            using (Start())
            {
                var sender = await Connect();
                var other = await Connect();

                // The sender receives its own message too, not just the other client.
                await sender.Connection.InvokeAsync("ForwardMessage", "from hub");

                Assert.Equal("from hub", Next(other.Received));
                Assert.Equal("from hub", Next(sender.Received));
                await sender.Connection.DisposeAsync();
                await other.Connection.DisposeAsync();
            }
        }

        [Fact]
        public async Task Post_WithForwardingFromTheEnvironment_LogsEachNewEventAndWithoutConsoleMapsNoHub()
        {
            var hostIp = OnBaseContext.Current.UserIPAddress;
            // ASPNETCORE_-prefixed variables become host settings, so this sets AllowForwarding;
            // it is cleared in finally so later tests start without it.
            Environment.SetEnvironmentVariable("ASPNETCORE_AllowForwarding", "true");
            try
            {
                // With the console disabled, no hub is mapped at /forwarderHub, so Connect must
                // throw.
                using (Start("--AllowDiagnosticsConsole=false"))
                {
                    await Assert.ThrowsAnyAsync<Exception>(Connect);

                    // Three events: a with level Warning and profile Web, b with neither, and c
                    // already forwarded by this host, which counts as a loop and is not logged.
                    await Post("{\"events\":[{\"Profile\":\"Web\",\"LogLevel\":\"Warning\",\"RenderedMessage\":\"a\"},"
                        + "{\"RenderedMessage\":\"b\"},{\"RenderedMessage\":\"c\",\"ForwardedBy\":[\"" + hostIp + "\"]}]}");

                    var events = _log.Events.ToArray();
                    Assert.Equal(2, events.Length);
                    Assert.Equal(LogLevel.Warning, events[0].Level);
                    Assert.Equal("Web", events[0].Fields["Profile"]);
                    Assert.Equal(LogLevel.Information, events[1].Level);
                    // The missing profile is filled in as "undefined", and this host has been
                    // added to ForwardedBy.
                    Assert.Equal("undefined", events[1].Fields["Profile"]);
                    Assert.Equal(new[] { hostIp }, (IEnumerable<string>)events[1].Fields["ForwardedBy"]);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ASPNETCORE_AllowForwarding", null);
            }
        }
    }
}
