/*
 * Android entry activity that turns on crash and metrics reporting, configures the shared
 * cross-platform media manager, then starts the Xamarin.Forms app. The media manager gets a custom
 * notification manager, a session manager and an audio player, all tied to EqualizerMediaService.
 * The session manager's notification actions seek playback by a fixed step. The audio player is
 * built from the session manager, so the session manager must be created first. Purchase results
 * are passed on to the billing plugin, and notifications are stopped when the activity is
 * destroyed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using Plugin.InAppBilling;
using Plugin.MediaManager;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Emotion_Equalizer.Droid
{
    /// <summary>
    /// Rotation and resizing are handled without recreating the activity, and SingleInstance keeps
    /// a single instance running, so OnCreate does not rebuild the media setup on those changes.
    /// </summary>
    [Activity(Label = "Emotion Equalizer",
        Icon = "@drawable/app_icon2",
        Theme = "@style/MyTheme",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        MediaManagerImplementation _mediaManager;

        private const string HOCKEY_APP_KEY = "YOUR_HOCKEYAPP_APP_ID";
        protected override void OnCreate(Bundle bundle)
        {

            Window.ClearFlags(WindowManagerFlags.Fullscreen);
            // The tab and toolbar layouts are set before base.OnCreate so the Forms activity uses
            // them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Crash and metrics registration happens only when the key is non-empty.
            if (!string.IsNullOrEmpty(HOCKEY_APP_KEY))
            {
                CrashManager.Register(this, HOCKEY_APP_KEY);
                MetricsManager.Register(Application, HOCKEY_APP_KEY);
            }
            // The cast throws if the plugin's current instance is not this implementation type.
            _mediaManager = (MediaManagerImplementation)CrossMediaManager.Current;
            _mediaManager.MediaNotificationManager = new EquaizerMediaNotificationManager(Android.App.Application.Context, typeof(EqualizerMediaService));
            _mediaManager.MediaSessionManager =
                new Plugin.MediaManager.MediaSession.MediaSessionManager(Android.App.Application.Context, typeof(EqualizerMediaService), _mediaManager);

            // Setting up the notification actions
            _mediaManager.MediaSessionManager.OnNotificationActionFired += async (sender, action) =>
            {
                if (action.Equals(Constants.Foreword))
                {
                    // Seeking forward is allowed only if more than one step remains. For example,
                    // with a 10-second step, a 180-second track and position 175, only 5 seconds
                    // remain, so playback stops instead.
                    if ((_mediaManager.Duration - _mediaManager.Position).TotalSeconds > Constants.TIME_SWITCH_SECONDS)
                    {
                        await _mediaManager.Seek(_mediaManager.Position + TimeSpan.FromSeconds(Constants.TIME_SWITCH_SECONDS));
                    }
                    else
                    { 
                        await _mediaManager.Stop();
                    }
                }
                    
                else if (action.Equals(Constants.Backword))
                {
                    // A backward seek needs more than one step of elapsed time, so it cannot go
                    // below zero. Otherwise playback stops.
                    if (_mediaManager.Position.TotalSeconds > Constants.TIME_SWITCH_SECONDS)
                    { 
                        await _mediaManager.Seek(_mediaManager.Position - TimeSpan.FromSeconds(Constants.TIME_SWITCH_SECONDS));
                    }
                   else
                    {
                        await _mediaManager.Stop();
                    }
                }
            };

            _mediaManager.AudioPlayer = new EqualizerAudioPlayer(_mediaManager.MediaSessionManager);
            _mediaManager.AudioPlayer.RequestHeaders = new Dictionary<string, string>() { { "Test", "1234" } };


            // Forms must be initialized before LoadApplication creates the shared App.
            global::Xamarin.Forms.Forms.Init(this, bundle);
            Window.SetStatusBarColor(Android.Graphics.Color.Rgb(79, 128, 61));
            LoadApplication(new App());
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Billing results come back through this activity, so they are forwarded for the
            // plugin to finish the purchase.
            InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
        }
        protected override void OnDestroy()
        {
            // Stopping notifications removes the media notification when the activity goes away.
            _mediaManager.MediaNotificationManager.StopNotifications();
            base.OnDestroy();
        }
    }
}
