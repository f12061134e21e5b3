namespace Meldanix.Diagnostics.DebugConsole {
    
    
    /// <summary>
    /// The console's user preferences: the server address, the reconnect policy and the layout of
    /// the tabs. Save, Reset and Reload come from ApplicationSettingsBase.
    /// </summary>
    internal sealed class Preferences : global::System.Configuration.ApplicationSettingsBase {
        
        private static Preferences defaultInstance = ((Preferences)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Preferences())));
        
        public static Preferences Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Mono's settings provider writes a setting that still holds its default as empty, even
        /// when it was changed in place (as the tabs change InterfaceSettings); setting each one
        /// clears that mark.
        /// </summary>
        public override void Save() {
            foreach (global::System.Configuration.SettingsProperty property in Properties) {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
        
        /// <summary>
        /// Mono's settings provider loses its reset values in the reload that follows, so each
        /// setting is given its default here; Save writes them.
        /// </summary>
        public new void Reset() {
            foreach (global::System.Configuration.SettingsProperty property in Properties) {
                this[property.Name] = new global::System.Configuration.SettingsPropertyValue(property).PropertyValue;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8989")]
        public string ServerUrl {
            get {
                return ((string)(this["ServerUrl"]));
            }
            set {
                this["ServerUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int TotalRetries {
            get {
                return ((int)(this["TotalRetries"]));
            }
            set {
                this["TotalRetries"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int TimeIncrease {
            get {
                return ((int)(this["TimeIncrease"]));
            }
            set {
                this["TimeIncrease"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<InterfaceSettings />")]
        public InterfaceSettings InterfaceSettings {
            get {
                return ((InterfaceSettings)(this["InterfaceSettings"]));
            }
            set {
                this["InterfaceSettings"] = value;
            }
        }
    }
}
