// Stand-in for Xam.Plugins.Settings: CrossSettings.Current keeps its values in the Android shared
// preferences, as the plug-in does on Android.
using Android.Content;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only the string overloads exist here; the plug-in's ISettings also reads and writes bool,
    /// int, DateTime and other types.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();

        sealed class SettingsImplementation : ISettings
        {
            static ISharedPreferences Preferences(string fileName) =>
                Android.App.Application.Context.GetSharedPreferences(fileName ?? "Settings", FileCreationMode.Private);

            public string GetValueOrDefault(string key, string defaultValue, string fileName = null) =>
                Preferences(fileName).GetString(key, defaultValue);

            public bool AddOrUpdateValue(string key, string value, string fileName = null) =>
                Preferences(fileName).Edit().PutString(key, value).Commit();
        }
    }
}
