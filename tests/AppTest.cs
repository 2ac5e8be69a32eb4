/*
 * Sets up each UI test. A static constructor starts the in-process server once, over copies of the
 * built audio files and a one-account accounts.json, and points the default proxies at it. Each
 * test object gets a fresh HOME and a cleared Screen log. Launch starts a MainActivity, destroying
 * any earlier one, and Dispose stops playback and destroys the activity. SignedIn saves
 * credentials before Launch. Until polls for a state and fails with the whole printed log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Emotion_Equalizer.Droid;
using Plugin.MediaManager;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Emotion_Equalizer.Tests
{
    /// <summary>
    /// Launches the app as the stand-in Android does, each test in a scratch HOME, with the stand-in
    /// server running in-process as the proxy for the hosts that the app names.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// One folder per process, named by a new GUID, so separate runs of the suite don't share
        /// audio files or accounts.
        /// </summary>
        protected static readonly string ServerData = Path.Combine(Path.GetTempPath(), "ee-server-" + Guid.NewGuid());
        protected MainActivity Activity { get; private set; }

        static AppTest()
        {
            // Runs before the first instance of any subclass is built, so the server and proxies
            // are ready before any MainActivity exists.
            StartServer();
        }

        protected AppTest()
        {
            string home = Path.Combine(Path.GetTempPath(), "ee-home-" + Guid.NewGuid());
            Directory.CreateDirectory(home);
            // On Unix .NET takes SpecialFolder.Personal from HOME, so Documents points into this
            // test's own empty folder.
            Environment.SetEnvironmentVariable("HOME", home);
            // The log outlives each test; without clearing it, Printed and Until's failure text
            // would see earlier tests' lines.
            lock (Screen.Lines) Screen.Lines.Clear();
        }

        protected static string AudioFolder => Path.Combine(ServerData, "audio");

        protected static string Documents => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Gives null when the current page is not a RootPage, but throws if MainPage is not a
        /// NavigationPage.
        /// </summary>
        protected static RootPage Root => ((NavigationPage)Application.Current.MainPage).CurrentPage as RootPage;

        private static void StartServer()
        {
            Directory.CreateDirectory(AudioFolder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "audio")))
                File.Copy(file, Path.Combine(AudioFolder, Path.GetFileName(file)));
            // The only account is ann with pass1, which SignedIn saves by default; any other login
            // gets the server's LoginIsNotCorrect code.
            File.WriteAllText(Path.Combine(ServerData, "accounts.json"), "[{\"login\":\"ann\",\"password\":\"pass1\"}]");
            // Port 0 lets the OS pick a free port, and Urls then gives the address it bound.
            var server = StandInServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" }, ServerData);
            server.StartAsync().Wait();
            string url = server.Urls.First();
            // Both the HttpClient default and the WebRequest default are set, so requests made
            // through either API reach the server.
            HttpClient.DefaultProxy = new WebProxy(url);
            WebRequest.DefaultWebProxy = new WebProxy(url);
        }

        /// <summary>Runs the action while the server lacks one audio file.</summary>
        protected static void WithoutServerFile(string name, Action action)
        {
            string file = Path.Combine(AudioFolder, name);
            // Renaming, not deleting, lets the finally block put the file back even when an
            // assertion in action throws, so later tests see every file.
            File.Move(file, file + ".away");
            try
            {
                action();
            }
            finally
            {
                File.Move(file + ".away", file);
            }
        }

        protected void Launch()
        {
            Activity?.PerformDestroy();
            Activity = new MainActivity();
            Activity.PerformCreate(null);
        }

        /// <summary>What an earlier sign-in leaves saved: the account and the trial's start.</summary>
        protected static void SignedIn(int trialStartDaysAgo = 0, string password = "pass1")
        {
            App.LocalStorageService.Save("login", "ann");
            App.LocalStorageService.Save("password", password);
            // Counted back from now in UTC; for example, 31 puts the trial's start 31 days ago.
            App.LocalStorageService.Save("date", DateTime.UtcNow.AddDays(-trialStartDaysAgo));
        }

        protected static void Until(Func<bool> condition, string what, double seconds = 15)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            // Polls every 50 ms until the condition holds or the deadline passes.
            while (!condition() && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            // The condition is checked once more, so success at the last moment still passes; the
            // lock keeps printing threads from changing Lines while Join reads it.
            lock (Screen.Lines) Assert.True(condition(), what + " on the screen:\n" + string.Join("\n", Screen.Lines));
        }

        protected static bool Printed(string text)
        {
            lock (Screen.Lines) return Screen.Lines.Any(line => line.Contains(text));
        }

        public void Dispose()
        {
            // The media manager is a shared static, so stopping it here keeps one test's audio
            // from running into the next.
            CrossMediaManager.Current.Stop().Wait();
            Activity?.PerformDestroy();
        }
    }
}
