/*
 * Reads the port and bind address from appsettings.json in the executable's folder, then builds an
 * ASP.NET Core web host and runs it as a Windows service or as a console process. Main sets the
 * static _port and _bindIP, and CreateWebHostBuilder reads them afterwards, so that order has to
 * be kept. The host's own configuration comes from the same JSON file, then ASPNETCORE_
 * environment variables, then the command line, and later sources override earlier ones.
 */
using Meldanix.Logging;
using Meldanix.Logging.Configuration;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Meldanix.Diagnostics.NTService
{
    public class Program
    {
        /// <summary>
        /// This port is used when appsettings.json is missing, has no Port entry, or its Port is
        /// not an integer.
        /// </summary>
        private static int _port = 8989;
        private static string _bindIP = "http://localhost";

        public static void Main(string[] args)
        {
            // The folder comes from the assembly's location, not from the process's starting
            // directory, so the relative appsettings.json path below resolves beside the
            // executable.
            var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            //1. Set directory to current directory so appsettings is accessible.
            Directory.SetCurrentDirectory(dir);

            var appSettingsPath = Path.Combine(dir, Constants.APPSETTINGS);

            if (File.Exists(appSettingsPath))
            {
                var json = File.ReadAllText(appSettingsPath);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    var appSettings = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    if (appSettings != null)
                    {
                        if (appSettings.TryGetValue(Constants.PORT_KEY, out var port))
                        {
                            // A value such as "abc" fails to parse and leaves the previous port in
                            // place, which is 8989 by default.
                            _port = int.TryParse(port?.ToString(), out var parsedPort) ? parsedPort : _port;
                        }

                        if (appSettings.TryGetValue(Constants.BINDIP_KEY, out var bindIP))
                        {
                            // A BindIP entry whose value is null sets _bindIP to null, which later
                            // stops UseUrls from being called.
                            _bindIP = bindIP?.ToString();
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine($"{Constants.APPSETTINGS} not found, defaulting to port 8989");
            }

            //1. if the service is not debugging, apply filter for IIS / nssm, otherwise run this as regular console host
            //2. if running in console, remove --console flag from args, to ensure json-configuration gets applied
            if (!Debugger.IsAttached && !args.Contains(Constants.CONSOLE_KEY))
            {
                // RunAsService blocks until the service stops, so the return only skips the
                // console path.
                CreateWebHostBuilder(args).Build().RunAsService();
                return;
            }

            CreateWebHostBuilder(args.Where(arg => arg != Constants.CONSOLE_KEY).ToArray()).Build().Run();
        }

        /// <summary>
        /// The default web host builder
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static IWebHostBuilder CreateWebHostBuilder(string[] args)
        {
            //Load the configuration
            var configurationjson = new ConfigurationBuilder()
                .AddJsonFile(Constants.APPSETTINGS, true)
                .AddEnvironmentVariables("ASPNETCORE_")
                .AddCommandLine(args)
                .Build();

            var builder = WebHost.CreateDefaultBuilder(args);

            // If the bind address is empty or the port is zero or less, no URL is set here and the
            // default builder's URLs apply.
            if(!string.IsNullOrEmpty(_bindIP) && _port > 0)
            {
                builder.UseUrls($"{_bindIP}:{_port}");
            }

            // Logging is configured from the host configuration under the forwarder profile name.
            builder.UseConfiguration(configurationjson)
                .UseStartup<Startup>()
                .ConfigureLogging((hostingContext, logging) => logging.UseMeldanixLogging(hostingContext.Configuration, Constants.FORWARDER_PROFILE));

            return builder;
        }
    }
}
