/*
 * Signs in by typing into the Login and Password fields and tapping Sign in. Each test then checks
 * the alert, the page reached and what App.LocalStorageService stored. A good account saves the
 * login and a trial start date near the current UTC time; a rejected one saves no login.
 */
using System;
using System.Net;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Emotion_Equalizer.Tests
{
    public class SignInTests : AppTest
    {
        private void SignIn(string login, string password)
        {
            Launch();
            Screen.Type("Login", login);
            Screen.Type("Password", password);
            Screen.Tap("Sign in");
        }

        [Fact]
        public void AGoodAccountIsSavedStartsTheTrialAndReachesHome()
        {
            SignIn("ann", "pass1");
            Until(() => Screen.Page is Emotion_EqualizerPage, "home shown");
            Assert.NotNull(Root);
            Assert.Equal("ann", App.LocalStorageService.Load<string>("login"));
            // The stored date must lie within a minute of now, which leaves room for the time the
            // sign-in takes.
            Assert.True(DateTime.UtcNow - App.LocalStorageService.Load<DateTime>("date") < TimeSpan.FromMinutes(1));
        }

        [Theory]
        [InlineData("bob", "pass1", "Incorrect login")]
        [InlineData("ann", "wrong", "Incorrect password")]
        public void AWrongAccountAlertsAndStaysOnLogin(string login, string password, string alert)
        {
            SignIn(login, password);
            Until(() => Printed(alert), alert);
            Assert.IsType<LoginPage>(Screen.Page);
            Assert.Null(App.LocalStorageService.Load<string>("login"));
        }

        [Fact]
        public void WithTheServerDownItAlertsNoInternet()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Routing web requests through a proxy on local port 9 makes the server unreachable.
            // The finally block puts the previous proxy back, so later tests are unaffected.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            try
            {
                SignIn("ann", "pass1");
                Until(() => Printed("Internet connection problem"), "no-internet alert");
                Assert.IsType<LoginPage>(Screen.Page);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
