/*
 * Signs in with the two entries while the loading dialog shows. On failure it shows the error
 * through PurchasePage and stays on this page. On success it records the first sign-in date once.
 * It then opens the root page if a purchase or the free period applies, and the purchase page
 * otherwise.
 */
using System;
using Emotion_Equalizer.Enums;
using Emotion_Equalizer.Models.Response;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private async void OnLoginClicked(object sender, EventArgs e)
        {
            App.DialogsService.ShowLoading();
            AOResult<AuthResponce, EApiError?> result = await App.EqualizerApiService.AuthAsync(_loginEntry.Text, _passwordEntry.Text);
            // The dialog closes before the result is checked, so it also closes when sign-in
            // fails.
            App.DialogsService.HideLoading();

            if (!result.IsSuccess)
            {
                await PurchasePage.ShowApiErrorAsync(this, result.Status.Value);
                return;
            }

            // The first sign-in starts the free trial that InAppBillingService.IsFreePeriod reads.
            if (App.LocalStorageService.Load<DateTime>("date") == default(DateTime))
            {
                // A missing key loads as default(DateTime), so only the first successful sign-in
                // writes it; later sign-ins keep the stored date.
                App.LocalStorageService.Save("date", DateTime.UtcNow);
            }

            if (App.BillingService.HasAnyProductBeenPurchasedOrFreePeriod())
                App.CurrentInstance.NavigateToRootPage();
            else
                App.CurrentInstance.NavigateToPurchasePage();
        }
    }
}
