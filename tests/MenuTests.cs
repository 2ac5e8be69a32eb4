/*
 * Drives the side menu of the app in tests that tap controls by their text or name, then check the
 * page shown, the printed alerts and the files under Documents. Each test starts from OpenMenu, so
 * it begins on the home root page with the drawer presented. The offline tests flip the download
 * switch and wait until Constants.is_downloading is no longer flagged by Constants.isAudio. Only
 * then do they count the .mp3 files and check each name taken from AudioFolder against
 * Constants.isAudio.
 */
using System;
using System.IO;
using System.Linq;
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Emotion_Equalizer.Tests
{
    public class MenuTests : AppTest
    {
        /// <summary>
        /// Bare file names of every file in AudioFolder, read once when the class loads. After a
        /// full download each must be flagged by Constants.isAudio, and after deletion none may be.
        /// </summary>
        private static readonly string[] AudioFiles = Directory.GetFiles(AudioFolder).Select(Path.GetFileName).ToArray();

        /// <summary>
        /// Re-read on every access, so a count taken after a wait sees the files written by then;
        /// only .mp3 files in Documents count.
        /// </summary>
        private static string[] Downloaded => Directory.GetFiles(Documents, "*.mp3");

        /// <summary>
        /// The saved sign-in must exist before Launch; otherwise the app opens on the login page
        /// (see StartTests) and there is no Menu control to tap.
        /// </summary>
        private void OpenMenu()
        {
            SignedIn();
            Launch();
            Screen.Tap("Menu");
        }

        [Fact]
        public void TheMenuAndTheHomeItemsOpenTheirScreensAndBackReturnsHome()
        {
            OpenMenu();
            Assert.True(Root.IsPresented);
            Assert.IsType<MenuPage>(Screen.Drawer);
            Screen.Tap("More  >");
            Assert.IsType<MoreInfoPage>(Screen.Page);
            // Choosing a drawer item closes the drawer, so the new page has none.
            Assert.Null(Screen.Drawer);

            Screen.Tap("Menu");
            Screen.Tap("Home Screen");
            Screen.Tap("Sounds and Physical Movement");
            Assert.Equal("Sounds and Physical Movement", Assert.IsType<AudioViewPage>(Screen.Page).Title);
            // Back from the audio page lands on the home page, not on the menu.
            Activity.OnBackPressed();
            Assert.IsType<Emotion_EqualizerPage>(Screen.Page);
        }

        [Fact]
        public void OfflinePlayDownloadsTheFilesPlaysFromThemAndDeleteFilesRemovesThem()
        {
            OpenMenu();
            Screen.Tap("Delete Files");
            // With nothing downloaded yet, deletion only reports that no files exist.
            Assert.True(Printed("No files found"));

            Screen.Tap("Switch");
            Until(() => !Constants.isAudio(Constants.is_downloading), "downloaded");
            // Once the download flag clears, all ten files must be present.
            Assert.Equal(10, Downloaded.Length);
            Assert.All(AudioFiles, name => Assert.True(Constants.isAudio(name)));

            Launch();
            Screen.Tap("Menu");
            Assert.True(Screen.Find<Switch>("Switch").IsToggled);
            Screen.Tap("Safe Place");
            Screen.Tap("instructionsPlayer/Play");
            Until(() => CrossMediaManager.Current.Status == MediaPlayerStatus.Playing, "playing from the file");
            Assert.StartsWith("file://" + Documents, CrossMediaManager.Current.MediaQueue.Current.Url);

            Screen.Tap("Menu");
            Screen.Tap("Delete Files");
            Until(() => Printed("All files are deleted"), "deleted");
            Assert.Empty(Downloaded);
            Assert.All(AudioFiles, name => Assert.False(Constants.isAudio(name)));
            // Deleting the files also turns the saved switch state off.
            Assert.False(Constants.isSwitched());
        }

        [Fact]
        public void AFileMissingOnTheServerAlertsAndLeavesNoPartialFile()
        {
            // IntroductionExercise.mp3 is unavailable from the server during the body. The run
            // stops with an alert, keeping only IntroductionInstructions.mp3, and leaves the
            // failed file neither on disk nor flagged.
            WithoutServerFile("IntroductionExercise.mp3", () =>
            {
                OpenMenu();
                Screen.Tap("Switch");
                Until(() => Printed("No internet connection"), "alert");
                Assert.Equal(new[] { "IntroductionInstructions.mp3" }, Downloaded.Select(Path.GetFileName));
                Assert.False(Constants.isAudio("IntroductionExercise.mp3"));
            });
        }

        [Fact]
        public void SwitchingOffMidwayCancelsTheDownload()
        {
            OpenMenu();
            Screen.Tap("Switch");
            // The second tap cancels the run it just started. Between 0 and 9 of the 10 files may
            // already be written, the saved state must end up off, and the cancel must not be
            // reported as a connection failure.
            Screen.Tap("Switch");
            Until(() => !Constants.isAudio(Constants.is_downloading), "stopped");
            Assert.InRange(Downloaded.Length, 0, 9);
            Assert.False(Constants.isSwitched());
            Assert.False(Printed("No internet connection"));
        }

        [Fact]
        public void SwitchingOnAgainWhileTheCancelledDownloadEndsDownloadsEverything()
        {
            OpenMenu();
            Screen.Tap("Switch");
            Screen.Tap("Switch");
            // The third tap lands before the cancelled run has finished, yet all ten files must
            // still arrive.
            Screen.Tap("Switch");
            Until(() => !Constants.isAudio(Constants.is_downloading), "downloaded");
            Assert.Equal(10, Downloaded.Length);
            Assert.All(AudioFiles, name => Assert.True(Constants.isAudio(name)));
        }

        [Fact]
        public void AFileLeftPartWayByAKilledDownloadIsFetchedAgain()
        {
            OpenMenu();
            string partial = Path.Combine(Documents, "IntroductionInstructions.mp3");
            // A 100-byte zero file stands for a download cut off earlier. Its mere presence must
            // not count as done: after the run its bytes must equal the source file in
            // AudioFolder.
            File.WriteAllBytes(partial, new byte[100]);
            Screen.Tap("Switch");
            Until(() => !Constants.isAudio(Constants.is_downloading), "downloaded");
            Assert.Equal(File.ReadAllBytes(Path.Combine(AudioFolder, "IntroductionInstructions.mp3")), File.ReadAllBytes(partial));
            Assert.True(Constants.isAudio("IntroductionInstructions.mp3"));
        }

        [Fact]
        public void MoreInfoLinksOpenTheirAddresses()
        {
            OpenMenu();
            Screen.Tap("More  >");
            Screen.Tap("lbl_openwebsite");
            Screen.Tap("lbl_openmail");
            Screen.Tap("lbl_contactus");
            // Each tapped link prints an "open" line with its target, and all three are checked
            // after the taps.
            Assert.True(Printed("open http://coaching-site.example/"));
            Assert.True(Printed("open mailto:feedback@coaching-site.example?Subject=EmotionEqualizerFeedback"));
            Assert.True(Printed("open http://coaching-site.example/coaching"));
        }

        /// <summary>
        /// Each case gives the menu item leading to a screen and the link text to tap on that
        /// screen.
        /// </summary>
        [Theory]
        [InlineData("Safe Place", "Written Instructions")]
        [InlineData("Purchase", "Subscription information")]
        [InlineData("Purchase", "Terms of use")]
        [InlineData("Purchase", "Privacy policy")]
        public void InfoLinksOpenAnHtmlPageThatExists(string screen, string link)
        {
            OpenMenu();
            Screen.Tap(screen);
            Screen.Tap(link);
            Until(() => Screen.Page is InfoPage, "info page");
            string url = ((UrlWebViewSource)Screen.Find<WebView>("_webView").Source).Url;
            Assert.StartsWith("file:///android_asset/", url);
            // The web view URL points into the Android asset folder. Stripping that prefix and
            // joining the rest under Droid/Assets in the test output folder checks that the HTML
            // page is really there.
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "Droid", "Assets", url.Substring("file:///android_asset/".Length))));
        }
    }
}
