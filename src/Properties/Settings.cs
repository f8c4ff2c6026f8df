using System.Configuration;

namespace Obtanix.Sat.Properties
{
    /// <summary>
    /// The program's settings.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Gets whether this is a pre-release build.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool Preliminary
        {
            get { return (bool)this["Preliminary"]; }
        }

        /// <summary>
        /// Gets or sets whether the getting-started guide opens at startup.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowGStarted
        {
            get { return (bool)this["ShowGStarted"]; }
            set { this["ShowGStarted"] = value; }
        }
    }
}
