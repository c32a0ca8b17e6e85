namespace rEASYze.Properties
{
    /// <summary>
    /// Benutzereinstellungen, die zwischen zwei Starts erhalten bleiben.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        // Zuletzt gewähltes Zielverzeichnis; leer bis der Benutzer eines wählt.
        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("")]
        public string Verzeichnis_Patch
        {
            get { return (string)this["Verzeichnis_Patch"]; }
            set { this["Verzeichnis_Patch"] = value; }
        }
    }
}
