/*
 * Exercises buying and restoring through InAppBillingImplementation, whose PayNextPurchase lets
 * the next purchase go through; without it, a tap ends in the store's failure alert. SignedIn sets
 * how many days ago the trial started: eight days ends the trial, so Launch opens the main
 * purchase page. A default sign-in reaches home, and the Purchase screen is then opened from the
 * menu. Results are read back from App.BillingService's local record and from the page's controls.
 */
using System;
using System.IO;
using Emotion_Equalizer.Enums;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Emotion_Equalizer.Tests
{
    public class PurchaseTests : AppTest
    {
        [Fact]
        public void AnUnpaidPurchaseShowsTheStoreAlertAndSavesNothing()
        {
            SignedIn(trialStartDaysAgo: 8);
            Launch();
            Screen.Tap("Subscribe monthly");
            Until(() => Printed("Something went wrong"), "store alert");
            Assert.False(App.BillingService.IsBuyedPurchasesLocal(EPurchases.MonthSubscribe));
            // A failed purchase leaves the button enabled, so the user can try again.
            Assert.True(Screen.Find<Button>("_monthSubscribeBtn").IsEnabled);
        }

        [Fact]
        public void APaidPurchaseIsNotedSavedAndShownOnTheShopPage()
        {
            SignedIn();
            Launch();
            Screen.Tap("Menu");
            Screen.Tap("Purchase");
            // Called before the tap, so the purchase the tap starts is paid.
            InAppBillingImplementation.PayNextPurchase();
            Screen.Tap("Subscribe annually");
            Until(() => !Screen.Find<Button>("_yearSubscribeBtn").IsEnabled, "button disabled");
            Assert.Equal("You are subscribed annually", Screen.Find<Label>("_purshaseStaleLbl").Text);
            Assert.True(App.BillingService.IsBuyedPurchasesLocal(EPurchases.YearSubscribe));
        }

        [Fact]
        public void APaidPurchaseOnTheMainPurchasePageOpensRootPageNowAndAtTheNextStart()
        {
            SignedIn(trialStartDaysAgo: 8);
            Launch();
            InAppBillingImplementation.PayNextPurchase();
            Screen.Tap("Buy lifetime access");
            // Waits for both the home page and the root page. The second Launch then checks that
            // the purchase was saved, so a restart skips the purchase page.
            Until(() => Screen.Page is Emotion_EqualizerPage && Root != null, "root page shown");
            Launch();
            Assert.IsType<Emotion_EqualizerPage>(Screen.Page);
        }

        [Fact]
        public void RestoreBringsBackWhatTheServerHolds()
        {
            SignedIn(trialStartDaysAgo: 8);
            Launch();
            InAppBillingImplementation.PayNextPurchase();
            Screen.Tap("Subscribe monthly");
            Until(() => Root != null, "root page shown");

            // The same account on a new phone.
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Path.GetTempPath(), "ee-home-" + Guid.NewGuid()));
            // With HOME pointing at a fresh temporary folder there is no local purchase record, so
            // only a restore from the server can mark the monthly subscription as bought.
            SignedIn(trialStartDaysAgo: 8);
            Launch();
            Screen.Tap("Restore purchases");
            Until(() => Screen.Page is Emotion_EqualizerPage, "root page shown after restore");
            Assert.True(App.BillingService.IsBuyedPurchasesLocal(EPurchases.MonthSubscribe));
        }

        [Fact]
        public void RestoreWithAWrongSavedPasswordAlerts()
        {
            // The saved password differs from the account's, so the restore fails its server check
            // and the purchase page stays.
            SignedIn(trialStartDaysAgo: 8, password: "old");
            Launch();
            Screen.Tap("Restore purchases");
            Until(() => Printed("Incorrect password"), "password alert");
            Assert.IsType<PurchasePage>(Screen.Page);
        }
    }
}
