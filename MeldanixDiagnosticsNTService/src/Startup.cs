/*
 * Registers MVC, SignalR and one shared MessageForwarder, then builds the request pipeline. The
 * forwarder is created once, from the application configuration, the hub context for ForwarderHub
 * and a logger categorised under IMessageForwarder. The hub route is mapped only when
 * AllowDiagnosticsConsole is true or absent.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Meldanix.Diagnostics.NTService.Controllers;
using Microsoft.AspNetCore.SignalR;

namespace Meldanix.Diagnostics.NTService
{
    public class Startup
    {
        public Startup(IConfiguration configuration, ILoggerFactory loggerFactory)
        {
            Configuration = configuration;
            LoggerFactory = loggerFactory;
        }

        public IConfiguration Configuration { get; set; }

        public ILoggerFactory LoggerFactory { get; set; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddMvc().SetCompatibilityVersion(Microsoft.AspNetCore.Mvc.CompatibilityVersion.Version_2_1);
            services.AddSignalR();
            // A factory is used because MessageForwarder takes a plain ILogger, which is created
            // here from the stored logger factory.
            services.AddSingleton<IMessageForwarder>(p =>
            {
                return new MessageForwarder(Configuration, p.GetService<IHubContext<ForwarderHub>>(), LoggerFactory.CreateLogger<IMessageForwarder>());
            });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            // This is read once while the pipeline is built. MessageForwarder reads the same key
            // again on every message, also defaulting to true.
            var allowDiagnostics = Configuration.GetValue<bool>(Constants.ALLOW_DIAGNOSTICS_CONSOLE, true);
            if (allowDiagnostics)
            {
                app.UseSignalR(routes => routes.MapHub<ForwarderHub>("/forwarderHub"));
            }
            app.UseMvc();
        }
    }
}
