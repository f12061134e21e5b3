// Stand-in for RunAsService() of Microsoft.AspNetCore.Hosting.WindowsServices (not served here, and no
// Windows service manager exists here): runs the host in the foreground until it is stopped.
namespace Microsoft.AspNetCore.Hosting.WindowsServices
{
    public static class WebHostWindowsServiceExtensions
    {
        public static void RunAsService(this IWebHost host)
        {
            host.Run();
        }
    }
}
