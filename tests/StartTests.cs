/*
 * Checks which page Launch opens from the saved state: the login page with no sign-in, home inside
 * the root page six days into the trial, and the main purchase page after eight days with nothing
 * bought.
 */
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Emotion_Equalizer.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void WithoutSavedLoginTheLoginPageShows()
        {
            Launch();
            Assert.IsType<LoginPage>(Screen.Page);
        }

        [Fact]
        public void SignedInWithinTheTrialShowsHomeInRootPage()
        {
            // Six days is inside the trial, while the eight days used below is past it.
            SignedIn(trialStartDaysAgo: 6);
            Launch();
            Assert.NotNull(Root);
            Assert.IsType<Emotion_EqualizerPage>(Screen.Page);
        }

        [Fact]
        public void TrialOverWithNothingBoughtShowsTheMainPurchasePage()
        {
            SignedIn(trialStartDaysAgo: 8);
            Launch();
            Assert.True(Assert.IsType<PurchasePage>(Screen.Page).IsMainPage);
        }
    }
}
