/*
 * Holds one application-scoped setting, baseurl, read through a synchronized shared instance;
 * having no setter, it comes from the application config or falls back to its default.
 */
using System.Configuration;

namespace TriluliluDownloader.App.UI
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        // serverul de la care phpread ia template.tpl
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://mediagrab.example")]
        public string baseurl
        {
            get { return (string)this["baseurl"]; }
        }
    }
}
