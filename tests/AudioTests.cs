/*
 * Tests the audio players on the Safe Place page. They drive them through Screen taps, drags and a
 * notification action, and check both the shown controls and the shared CrossMediaManager state.
 * Most tests start from PlayInstructions. The missing-file test instead hides one server file to
 * reach the alert.
 */
using Android.App;
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions.Enums;
using Xamarin.Forms;
using Emotion_Equalizer.Controls;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Emotion_Equalizer.Tests
{
    public class AudioTests : AppTest
    {
        /// <summary>
        /// Read from the media manager, not from the slider, so seeks are checked at the player
        /// itself.
        /// </summary>
        private static double Position => CrossMediaManager.Current.Position.TotalSeconds;

        private static bool Playing => CrossMediaManager.Current.Status == MediaPlayerStatus.Playing;

        /// <summary>Opens Safe Place from home and plays its instructions (41 s) until its time shows.</summary>
        private void PlayInstructions()
        {
            SignedIn();
            Launch();
            Screen.Tap("Safe Place");
            Screen.Tap("instructionsPlayer/Play");
            // The following steps rely on the file being loaded, so the helper waits for the
            // player's time rather than only for a tap.
            Until(() => Screen.Find<Player>("instructionsPlayer").IsTimeAvailable, "playing");
        }

        [Fact]
        public void PlayShowsPlayingThenTheTimeFromTheFile()
        {
            PlayInstructions();
            Assert.Equal("Pause", Screen.Find<Button>("instructionsPlayer/Pause").Text);
            // The maximum comes from the loaded file, so wait until it passes 41. Equal to one
            // decimal then accepts, for example, 41.24 but not 41.1.
            Until(() => Screen.Find<Slider>("instructionsPlayer/slider").Maximum > 41, "the file's length");
            Assert.Equal(41.18, Screen.Find<Slider>("instructionsPlayer/slider").Maximum, 1);
            Screen.Tap("instructionsPlayer/Pause");
            Assert.Equal(MediaPlayerStatus.Paused, CrossMediaManager.Current.Status);
        }

        [Fact]
        public void TheExerciseTrackStopsTheInstructionsAndPlays()
        {
            PlayInstructions();
            Screen.Tap("exersicesPlayer/Play");
            // Both players share one media manager, so the queue's current URL tells which file is
            // playing.
            Until(() => Playing && CrossMediaManager.Current.MediaQueue.Current.Url.EndsWith("/SafePlaceExercise.mp3"), "exercise playing");
            // The instructions button returns to Play once the exercise track takes over.
            Assert.Equal("Play", Screen.Find<Button>("instructionsPlayer/Play").Text);
            Assert.Equal("Pause", Screen.Find<Button>("exersicesPlayer/Pause").Text);
        }

        [Fact]
        public void ForwardAndRewindMoveFifteenSecondsAndStopNearTheEnds()
        {
            PlayInstructions();
            // Starting a second or two in, >> should land between 16 and 18 and << back between 1
            // and 3. A second << would go below zero, and the test expects that to stop playback.
            Screen.Tap("instructionsPlayer/>>");
            Assert.InRange(Position, 16, 18);
            Screen.Tap("instructionsPlayer/<<");
            Assert.InRange(Position, 1, 3);
            Screen.Tap("instructionsPlayer/<<");
            Assert.Equal(MediaPlayerStatus.Stopped, CrossMediaManager.Current.Status);

            Screen.Tap("instructionsPlayer/Play");
            Until(() => Screen.Find<Player>("instructionsPlayer").IsTimeAvailable, "playing again");
            // At 30 of the 41-second track, 15 more seconds reach 45, past the end, so the test
            // expects >> to stop playback.
            Screen.Drag("instructionsPlayer/slider", 30);
            Screen.Tap("instructionsPlayer/>>");
            Assert.Equal(MediaPlayerStatus.Stopped, CrossMediaManager.Current.Status);
        }

        [Fact]
        public void DraggingTheSliderSeeks()
        {
            PlayInstructions();
            Screen.Drag("instructionsPlayer/slider", 25);
            // Allows up to a second of playback between the seek and the read.
            Assert.InRange(Position, 25, 26);
            // After SendDragCompleted the player's BlockTimerAutoinkrement must be false again.
            Assert.False(Screen.Find<Player>("instructionsPlayer").BlockTimerAutoinkrement);
        }

        [Fact]
        public void TheNotificationsForwardActionMovesPlaybackOn()
        {
            PlayInstructions();
            // Press gives false when no notification action has that name. The move happens
            // asynchronously, hence Until.
            Assert.True(NotificationManager.Press("FOREWORD"));
            Until(() => Position >= 16, "moved on");
        }

        [Fact]
        public void AMissingFileShowsTheAlert()
        {
            // Only the exercise file goes missing, so sign-in and the page load as usual and only
            // playing that track fails.
            WithoutServerFile("SafePlaceExercise.mp3", () =>
            {
                SignedIn();
                Launch();
                Screen.Tap("Safe Place");
                Screen.Tap("exersicesPlayer/Play");
                Until(() => Printed("Something went wrong"), "alert");
                // After the failure the button must show Play again, not stay on Pause.
                Assert.Equal("Play", Screen.Find<Button>("exersicesPlayer/Play").Text);
            });
        }
    }
}
