/*
 * Exposes the application-wide settings through one shared instance and reads from configuration
 * the list of add-ons to load.
 */
namespace IXRIRIO.View4.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.3.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// The instance is wrapped by Synchronized, so the single instance returned by Default is
        /// shared across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The add-ons the program starts ("Namespace.Class, Assembly", separated by ';').
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IXRIRIO.View4.AutoTestAddOnV2.CAutoTestAddOnV2, IXRIRIO.View4.AutoTestAddOnV2")]
        public string addOns {
            get {
                // The setting is application scoped and has only a getter, so code cannot change
                // it; when the configuration has no entry, the default naming one add-on is
                // returned.
                return ((string)(this["addOns"]));
            }
        }
    }
}
