namespace GetPageVideoIds.Properties
{
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Play All Videos")]
        public string PlayListPlayAllKey
        {
            get
            {
                return ((string)(this["PlayListPlayAllKey"]));
            }
            set
            {
                this["PlayListPlayAllKey"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("watch?v=")]
        public string VideoIdKey
        {
            get
            {
                return ((string)(this["VideoIdKey"]));
            }
            set
            {
                this["VideoIdKey"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Index")]
        public string IndexFolder
        {
            get
            {
                return ((string)(this["IndexFolder"]));
            }
            set
            {
                this["IndexFolder"] = value;
            }
        }
    }
}
