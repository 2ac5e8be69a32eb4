// Stand-in for Mono.Android's Android.App: the activity lifecycle as the host drives it, the application
// context, services, the loading dialog and the notification shade of the stand-in device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public enum Result { Canceled = 0, Ok = -1 }

    public enum StartCommandResult { NotSticky = 2 }

    public class Application : Context
    {
        static Application _context;

        public static Context Context => _context ??= new Application();
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        public Application Application => (Application)Application.Context;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        protected virtual void OnDestroy() { }

        public virtual void OnBackPressed() { }

        // What the system does to an activity: the host and the store stand-in call these.
        public void PerformCreate(Bundle savedInstanceState)
        {
            // The app's own files folder (Personal) is there on a device.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            OnCreate(savedInstanceState);
        }

        public void PerformDestroy() => OnDestroy();

        public void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public abstract class Service : Context
    {
        public abstract StartCommandResult OnStartCommand(Intent intent, int flags, int startId);
    }

    public class ProgressDialog
    {
        string _message;

        public static ProgressDialog Show(Context context, string title, string message)
        {
            Screen.Print("loading: " + message);
            return new ProgressDialog { _message = message };
        }

        public void Dismiss() => Screen.Print("loading done: " + _message);
    }

    public class Notification
    {
        public string Title { get; set; }
        public IList<Intent> Actions { get; } = new List<Intent>();
    }

    /// <summary>The notification shade of the stand-in device: one list for the whole device.</summary>
    public class NotificationManager
    {
        static readonly Dictionary<int, Notification> Shade = new Dictionary<int, Notification>();

        public static NotificationManager From(Context context) => new NotificationManager();

        public void Notify(int id, Notification notification)
        {
            lock (Shade) Shade[id] = notification;
            Screen.Print($"notification: {notification.Title} [{string.Join("] [", notification.Actions.Select(a => a.Action))}]");
        }

        public void Cancel(int id)
        {
            lock (Shade)
                if (!Shade.Remove(id)) return;
            Screen.Print("notification closed");
        }

        /// <summary>A finger on a notification's action: its intent goes to the service that it names.</summary>
        public static bool Press(string action)
        {
            Intent intent;
            lock (Shade)
                intent = Shade.Values.SelectMany(n => n.Actions).FirstOrDefault(a => a.Action.EndsWith(action, StringComparison.OrdinalIgnoreCase));
            if (intent == null) return false;
            Application.Context.StartService(intent);
            return true;
        }
    }
}
