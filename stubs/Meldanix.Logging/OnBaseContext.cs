// Stand-in for the context class of Meldanix.Logging, the maker's logging library (not served here).
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;

namespace Meldanix.Logging
{
    /// <summary>
    /// The static Current starts as a machine context. Its user host name is the DNS host name, and
    /// its server and user address are the first IPv4 address of a non-loopback interface that is
    /// up, or the loopback address when there is none. Get-only members that the constructor does
    /// not set stay null unless a subclass overrides them.
    /// </summary>
    public abstract class OnBaseContext
    {
        protected OnBaseContext(IPrincipal principal, string dataSourceName, string sessionGuid, long sessionID)
        {
            Username = principal?.Identity?.Name;
            DatasourceName = dataSourceName;
            SessionGUID = sessionGuid;
            SessionID = sessionID;
        }

        /// <summary>
        /// The context of the running code; a context of this machine until something sets it
        /// </summary>
        public static OnBaseContext Current { get; set; } = new MachineContext();

        public virtual long SessionID { get; }

        public virtual string SessionGUID { get; }

        public virtual string DatasourceName { get; }

        public virtual string UserHostName { get; }

        public virtual string HttpForward { get; }

        public virtual string ServerIPAddress { get; set; }

        public virtual string UserIPAddress { get; }

        public virtual string URL { get; }

        public virtual string HTTPSessionId { get; }

        public virtual string CorrelationId { get; set; }

        public virtual string TenantId { get; set; }

        public virtual string Username { get; }

        public virtual string ServiceProvider { get; set; }

        public virtual string ServiceMethod { get; set; }

        public virtual string AppPoolName { get; set; }

        private class MachineContext : OnBaseContext
        {
            public MachineContext() : base(null, null, null, 0)
            {
                ServerIPAddress = HostAddress();
            }

            public override string UserHostName => Dns.GetHostName();

            public override string UserIPAddress => ServerIPAddress;

            //first IPv4 address of an interface that is up, loopback when there is none
            private static string HostAddress()
            {
                var address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return (address ?? IPAddress.Loopback).ToString();
            }
        }
    }
}
