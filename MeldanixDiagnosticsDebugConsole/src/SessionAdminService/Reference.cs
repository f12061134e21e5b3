#pragma warning disable 1591

namespace Meldanix.Diagnostics.DebugConsole.SessionAdminService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SessionAdminSoap", Namespace="http://sessionadmin.example/")]
    public partial class SessionAdmin : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetActiveSessionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DisconnectSessionsOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public SessionAdmin() {
            this.Url = global::Meldanix.Diagnostics.DebugConsole.Properties.Settings.Default.DiagnosticsConsole_SessionAdminService_SessionAdmin;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetActiveSessionsCompletedEventHandler GetActiveSessionsCompleted;
        
        public event DisconnectSessionsCompletedEventHandler DisconnectSessionsCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sessionadmin.example/GetActiveSessions", RequestNamespace="http://sessionadmin.example/", ResponseNamespace="http://sessionadmin.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SessionInformation[] GetActiveSessions() {
            object[] results = this.Invoke("GetActiveSessions", new object[0]);
            return ((SessionInformation[])(results[0]));
        }
        
        public void GetActiveSessionsAsync() {
            this.GetActiveSessionsAsync(null);
        }
        
        public void GetActiveSessionsAsync(object userState) {
            if ((this.GetActiveSessionsOperationCompleted == null)) {
                this.GetActiveSessionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetActiveSessionsOperationCompleted);
            }
            this.InvokeAsync("GetActiveSessions", new object[0], this.GetActiveSessionsOperationCompleted, userState);
        }
        
        private void OnGetActiveSessionsOperationCompleted(object arg) {
            if ((this.GetActiveSessionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetActiveSessionsCompleted(this, new GetActiveSessionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sessionadmin.example/DisconnectSessions", RequestNamespace="http://sessionadmin.example/", ResponseNamespace="http://sessionadmin.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SessionInformation[] DisconnectSessions(string[] sessionIDs) {
            object[] results = this.Invoke("DisconnectSessions", new object[] {
                        sessionIDs});
            return ((SessionInformation[])(results[0]));
        }
        
        public void DisconnectSessionsAsync(string[] sessionIDs) {
            this.DisconnectSessionsAsync(sessionIDs, null);
        }
        
        public void DisconnectSessionsAsync(string[] sessionIDs, object userState) {
            if ((this.DisconnectSessionsOperationCompleted == null)) {
                this.DisconnectSessionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDisconnectSessionsOperationCompleted);
            }
            this.InvokeAsync("DisconnectSessions", new object[] {
                        sessionIDs}, this.DisconnectSessionsOperationCompleted, userState);
        }
        
        private void OnDisconnectSessionsOperationCompleted(object arg) {
            if ((this.DisconnectSessionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DisconnectSessionsCompleted(this, new DisconnectSessionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sessionadmin.example/")]
    public partial class SessionInformation {
        
        private string userNameField;
        
        private string sessionIDField;
        
        private System.DateTime lastAccessedField;
        
        private string idleTimeField;
        
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        public string SessionID {
            get {
                return this.sessionIDField;
            }
            set {
                this.sessionIDField = value;
            }
        }
        
        public System.DateTime LastAccessed {
            get {
                return this.lastAccessedField;
            }
            set {
                this.lastAccessedField = value;
            }
        }
        
        public string IdleTime {
            get {
                return this.idleTimeField;
            }
            set {
                this.idleTimeField = value;
            }
        }
    }
}

#pragma warning restore 1591
