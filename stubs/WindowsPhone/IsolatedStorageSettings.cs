// Stand-in for the phone's IsolatedStorageSettings: the app's settings, kept in a file beside the
// running program.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        /// <summary>
        /// The settings outlive each run in one file shared by every run from this folder, where
        /// the phone keeps them per app in that app's isolated store.
        /// </summary>
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "settings.xml");
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(IsolatedStorageSettings));
        private static IsolatedStorageSettings settings;

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (settings == null)
                {
                    settings = new IsolatedStorageSettings();
                    if (File.Exists(file))
                        using (Stream stream = File.OpenRead(file))
                            settings = (IsolatedStorageSettings)serializer.ReadObject(stream);
                }
                return settings;
            }
        }

        public void Save()
        {
            using (Stream stream = File.Create(file))
                serializer.WriteObject(stream, this);
        }
    }
}
