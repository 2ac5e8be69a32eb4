/*
 * Subclasses the plugin's audio player with no changes, passing the session manager to its base.
 */
using Plugin.MediaManager;
using Plugin.MediaManager.MediaSession;

namespace Emotion_Equalizer.Droid
{
    public class EqualizerAudioPlayer : AudioPlayerImplementation
    {
        public EqualizerAudioPlayer(MediaSessionManager sessionManager) : base(sessionManager)
        {
        }
    }
}
