namespace Meldanix.Diagnostics.DebugConsole.SessionAdminService {
    using System.Xml.Serialization;
    using Meldanix.Diagnostics.DebugConsole;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void GetActiveSessionsCompletedEventHandler(object sender, GetActiveSessionsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void DisconnectSessionsCompletedEventHandler(object sender, DisconnectSessionsCompletedEventArgs e);
}
