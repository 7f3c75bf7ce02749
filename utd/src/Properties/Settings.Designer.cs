namespace utd.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Index")]
        public string IndexFolder {
            get {
                return ((string)(this["IndexFolder"]));
            }
            set {
                this["IndexFolder"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DestRootFolder {
            get {
                return ((string)(this["DestRootFolder"]));
            }
            set {
                this["DestRootFolder"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int MaxNumOfPages {
            get {
                return ((int)(this["MaxNumOfPages"]));
            }
            set {
                this["MaxNumOfPages"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("watch?v=")]
        public string VideoIdKey {
            get {
                return ((string)(this["VideoIdKey"]));
            }
            set {
                this["VideoIdKey"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_YOUTUBE_DEVELOPER_ID")]
        public string YouTubeDeveloperID {
            get {
                return ((string)(this["YouTubeDeveloperID"]));
            }
            set {
                this["YouTubeDeveloperID"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("avi")]
        public string ConverterOutputFileExtension {
            get {
                return ((string)(this["ConverterOutputFileExtension"]));
            }
            set {
                this["ConverterOutputFileExtension"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GetPageVideoIds.exe")]
        public string GetVideoIdsAppPath {
            get {
                return ((string)(this["GetVideoIdsAppPath"]));
            }
            set {
                this["GetVideoIdsAppPath"] = value;
            }
        }
    }
}
