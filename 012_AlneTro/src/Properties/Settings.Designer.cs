namespace AlneTro.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.1.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("网络异常")]
        public string NetErrorTip {
            get {
                return ((string)(this["NetErrorTip"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://support.example/chat/pc/v2/index.html?sysnum=YOUR_SYSNUM&channelid=5")]
        public string CustomerServiceUrl {
            get {
                return ((string)(this["CustomerServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double NumberOfDaysWillRemindServiceRenewal {
            get {
                return ((double)(this["NumberOfDaysWillRemindServiceRenewal"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ekt-service-expiration-reminder")]
        public string EktServiceExpirationReminderId {
            get {
                return ((string)(this["EktServiceExpirationReminderId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ekt-cxb-service-introduce")]
        public string EktCxbServiceIntroduceGuidId {
            get {
                return ((string)(this["EktCxbServiceIntroduceGuidId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ekt-hdb-service-introduce")]
        public string EktHdbServiceIntroduceGuidId {
            get {
                return ((string)(this["EktHdbServiceIntroduceGuidId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_CONTACT_NUMBER")]
        public string ContactNumber {
            get {
                return ((string)(this["ContactNumber"]));
            }
        }
    }
}
