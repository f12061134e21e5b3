/*
 * Carries the outcome of asynchronous web-service calls that list sessions and disconnect
 * sessions. Each class keeps the raw result array it is built with. Its Result property first
 * rethrows any recorded error or cancellation through the base class, then returns the first
 * element of that array as a SessionInformation array.
 */
namespace Meldanix.Diagnostics.DebugConsole.SessionAdminService {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetActiveSessionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Holds the raw return values. Only index 0 is ever read.
        /// </summary>
        private object[] results;
        
        internal GetActiveSessionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SessionInformation[] Result {
            get {
                // Throws if the call failed or was cancelled, so a failed call's results are never
                // read.
                this.RaiseExceptionIfNecessary();
                // A null element yields null; any other type throws InvalidCastException.
                return ((SessionInformation[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DisconnectSessionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DisconnectSessionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SessionInformation[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The disconnect call also returns its sessions in slot 0.
                return ((SessionInformation[])(this.results[0]));
            }
        }
    }
}
