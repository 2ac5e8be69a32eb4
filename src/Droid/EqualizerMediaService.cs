using Android.App;
using Android.Content;
using Plugin.MediaManager;

namespace Emotion_Equalizer.Droid
{
    /// <summary>
    /// Receives the media notification's actions: play and pause toggle playback, the others go on to
    /// the session manager, whose handler MainActivity sets.
    /// </summary>
    [Service]
    public class EqualizerMediaService : Service
    {
        public override StartCommandResult OnStartCommand(Intent intent, int flags, int startId)
        {
            var mediaManager = (MediaManagerImplementation)CrossMediaManager.Current;
            if (intent.Action == Constants.Play || intent.Action == Constants.Pause)
                mediaManager.PlaybackController.PlayPause();
            else
                mediaManager.MediaSessionManager.HandleAction(intent.Action);
            return StartCommandResult.NotSticky;
        }
    }
}
