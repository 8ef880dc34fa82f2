using System;
using System.IO.IsolatedStorage;

namespace PhilipsRemoteControl
{
    /// <summary>
    /// The TV address and the vibration switch, kept in isolated storage and saved on each set.
    /// </summary>
    public class AppSettings
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public string IPSetting
        {
            get { return GetValueOrDefault("IPSetting", ""); }
            set { AddOrUpdateValue("IPSetting", value); }
        }

        public bool VibrationSetting
        {
            get { return GetValueOrDefault("VibrationSetting", false); }
            set { AddOrUpdateValue("VibrationSetting", value); }
        }

        /// <summary>
        /// The TV's JointSpace API, on port 1925 of IPSetting.
        /// </summary>
        public Uri TVUrl
        {
            get { return new Uri("http://" + IPSetting + ":1925"); }
        }

        private T GetValueOrDefault<T>(string key, T defaultValue)
        {
            object value;
            return settings.TryGetValue(key, out value) ? (T)value : defaultValue;
        }

        private void AddOrUpdateValue(string key, object value)
        {
            settings[key] = value;
            settings.Save();
        }
    }
}
