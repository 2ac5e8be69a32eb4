// Stand-in for Mono.Android's Android.Content: contexts, intents, and the shared preferences of the
// stand-in device, kept in one file per name under the Personal folder and written on Commit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.App;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 32768 }

    public class Context
    {
        static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual void StartService(Intent service)
        {
            Service running;
            lock (Services)
                if (!Services.TryGetValue(service.Component, out running))
                    Services[service.Component] = running = (Service)Activator.CreateInstance(service.Component);
            // Runs synchronously on the caller's thread, with flags 0 and start id 1 every time.
            // Android instead delivers onStartCommand later on the main thread, with a new start
            // id for each request.
            running.OnStartCommand(service, 0, 1);
        }
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Type Component { get; }
        public string Action { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>One instance a file, as on Android, so that every caller sees every write.</summary>
    sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferences> Loaded = new Dictionary<string, SharedPreferences>();
        readonly string _file;
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        SharedPreferences(string file)
        {
            _file = file;
            if (File.Exists(_file))
                _values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file));
        }

        public static SharedPreferences Get(string name)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), name + ".prefs.json");
            lock (Loaded)
                return Loaded.TryGetValue(file, out var loaded) ? loaded : Loaded[file] = new SharedPreferences(file);
        }

        public bool GetBoolean(string key, bool defValue) => bool.Parse(GetString(key, defValue.ToString()));

        public string GetString(string key, string defValue)
        {
            lock (this) return _values.TryGetValue(key, out var v) ? v : defValue;
        }

        /// <summary>
        /// Edits write straight into the shared values, so reads see them before Commit. Android's
        /// editor instead holds changes until commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutBoolean(string key, bool value) => PutString(key, value.ToString());

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            lock (this) _values[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (this) File.WriteAllText(_file, JsonSerializer.Serialize(_values));
            return true;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Portrait = 1 }

    public enum LaunchMode { SingleInstance = 3 }
}
