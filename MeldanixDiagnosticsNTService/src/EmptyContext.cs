/*
 * A context whose overridden members are plain auto-properties, so they read their own backing
 * fields and start as null or zero whatever the constructor receives. MessageForwarder sets one as
 * the current context while it logs each forwarded event.
 */
using System.Security.Principal;
using Meldanix.Logging;

namespace Meldanix.Diagnostics.NTService
{
    public class EmptyContext : OnBaseContext
    {
        public EmptyContext(IPrincipal principal, string dataSourceName, string sessionGuid, long sessionID) : base(principal, dataSourceName, sessionGuid, sessionID)
        {
        }

        /// <summary>
        /// The get-only overrides are never assigned, so they always return their default values.
        /// The settable ones hold whatever a caller stores in them.
        /// </summary>
        public override long SessionID { get; }

        public override string SessionGUID { get; }

        public override string DatasourceName { get; }

        public override string UserHostName { get; }

        public override string HttpForward { get; }

        public override string ServerIPAddress { get; set; }

        public override string UserIPAddress { get; }

        public override string URL { get; }

        public override string HTTPSessionId { get; }

        public override string CorrelationId { get; set; }

        public override string TenantId { get; set; }

        public override string Username { get; }

        public override string ServiceProvider { get; set; }

        public override string ServiceMethod { get; set; }

        public override string AppPoolName { get; set; }
    }
}
