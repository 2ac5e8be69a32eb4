/*
 * Shows which products the BillingService records locally as bought, enables a button for each
 * product not yet owned and runs purchases and restores through that service, with a loading
 * indicator around each call. After a successful purchase, or a restore that finds something, the
 * page either updates itself or, when IsMainPage is set, replaces itself with RootPage. Link
 * handlers open InfoPage with fixed HTML names, and ShowApiErrorAsync turns a server error into an
 * alert for any page.
 */
using System;
using System.Collections.Generic;
using Emotion_Equalizer.Enums;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
	public partial class PurchasePage : BaseContentPage
	{
		/// <summary>
		/// When true, a successful purchase or restore replaces this page with RootPage instead of
		/// updating it.
		/// </summary>
		public bool IsMainPage { get; set; }

		private const string TRIAL_APP_TEXT = "This is a free week trial. Please buy the life time purchase or subscribe to continue using app";
		private const string APP_PURCASED_TEXT = "You have purchased this app";
		private const string MONTH_SUBSCRIION_TEXT = "You are subscribed monthly";
		private const string YEAR_SUBSCRIION_TEXT = "You are subscribed annually";
		/// <summary>
		/// Label text per product, indexed directly after a purchase; it covers the three products
		/// the buttons buy.
		/// </summary>
		private static readonly IDictionary<EPurchases, string> PURCHASE_TYPE_STRINGS;

		static PurchasePage()
		{
			PURCHASE_TYPE_STRINGS = new Dictionary<EPurchases, string>
			{
				{ EPurchases.MonthSubscribe, MONTH_SUBSCRIION_TEXT },
				{ EPurchases.YearSubscribe, YEAR_SUBSCRIION_TEXT },
				{ EPurchases.UnlimitedPurchase, APP_PURCASED_TEXT }
			};
		}
		public PurchasePage()
		{
			InitializeComponent();
			SetupPageItems();
		}

		private void SetupPageItems()
		{
			// Setup label for payments
			_subscribeInfo.IsVisible = Device.RuntimePlatform == Device.iOS;
			// Visible only on iOS.
			_subscribeInfo.Text = @"• Payment will be charged to iTunes Account at confirmation of purchase.
• Subscription will not automatically renew. Account will not be charged for renewal.
• Subscriptions are shareable across all of the user's devices.
• Subscriptions may be managed by the user in Account Settings after purchase.";

			// Disable buttons by payment stutes
			bool isMonthSubscribedAlready = App.BillingService.IsBuyedPurchasesLocal(EPurchases.MonthSubscribe);
			bool isYearSubscribedAlready = App.BillingService.IsBuyedPurchasesLocal(EPurchases.YearSubscribe);
			bool isPurchasedAlready = App.BillingService.IsBuyedPurchasesLocal(EPurchases.UnlimitedPurchase);

			// Each button depends only on its own product, so owning the monthly subscription
			// still leaves the yearly and lifetime buttons enabled.
			_monthSubscribeBtn.IsEnabled = !isMonthSubscribedAlready;
			_yearSubscribeBtn.IsEnabled = !isYearSubscribedAlready;
			_oneTimePurchaseBtn.IsEnabled = !isPurchasedAlready;

			// Display text
			if (isPurchasedAlready)
			{
				// Lifetime ranks above yearly, and yearly above monthly; e.g. both subscriptions
				// recorded shows the yearly text, and nothing recorded shows the trial text.
				_purshaseStaleLbl.Text = APP_PURCASED_TEXT;
			} else if (isYearSubscribedAlready) 
			{
				_purshaseStaleLbl.Text = YEAR_SUBSCRIION_TEXT;
			} else if (isMonthSubscribedAlready) 
			{
				_purshaseStaleLbl.Text = MONTH_SUBSCRIION_TEXT;
			} else 
			{
				_purshaseStaleLbl.Text = TRIAL_APP_TEXT;
			}
		}

		private async System.Threading.Tasks.Task MakePurchaseAsync(Button sender, EPurchases purchase)
		{
			App.DialogsService.ShowLoading();
			// A null error means the purchase went through.
			PurchaseError? error = await App.BillingService.MakePurchaseAsync(purchase);
			App.DialogsService.HideLoading();

			// AlreadyOwned counts as success, so buying an owned product again ends the same way
			// as a new purchase.
			if (!error.HasValue || error == PurchaseError.AlreadyOwned)
			{
				// Navigate to the main page when the purchase is done
				if (IsMainPage)
				{
					await NavigateToRootPage();
					return;
				}

				// Only the tapped button is disabled, and the label shows the product just bought
				// rather than the highest-ranked owned one.
				sender.IsEnabled = false;
				_purshaseStaleLbl.Text = PURCHASE_TYPE_STRINGS[purchase];
			}
			else if (
					error == PurchaseError.BillingUnavailable ||
					error == PurchaseError.AppStoreUnavailable ||
					error == PurchaseError.ServiceUnavailable
			)
			{
				// The three unavailability errors share one message; UserCancelled shows nothing,
				// and any other error gets the generic alert.
				await DisplayAlert("Alert", "Store is unavaliable", "OK");
			}
			else if (error != PurchaseError.UserCancelled)
			{
				await DisplayAlert("Alert", "Something went wrong, please try again", "OK");
			}
		}

		private async System.Threading.Tasks.Task RestorePurchaseAsync()
		{
			App.DialogsService.ShowLoading();
			EApiError? error = await App.BillingService.RestorePurchasesAsync();
			App.DialogsService.HideLoading();

			// Handle login errors
			if (error.HasValue)
			{
				// The page stays as it was; no local state is re-read.
				await ShowApiErrorAsync(this, error.Value);
				return;
			}

			// Re-reads the local records, then derives whether anything is owned from the buttons
			// it just disabled.
			SetupPageItems();

			// Navigate to main page with hamburger bar after restoring purchases
			bool hasSomePurchase = !_monthSubscribeBtn.IsEnabled || !_yearSubscribeBtn.IsEnabled || !_oneTimePurchaseBtn.IsEnabled;
			if (hasSomePurchase && IsMainPage)
			{
				await NavigateToRootPage();
			}
		}

		/// <summary>
		/// The alert for a failed server call; LoginPage shows the same ones.
		/// </summary>
		internal static async System.Threading.Tasks.Task ShowApiErrorAsync(Page page, EApiError error)
		{
			// Error values without a case show no alert.
			switch (error)
			{
				case EApiError.LoginInvalid:
					await page.DisplayAlert("Error", "Incorrect login. Please enter correct login and try again", "OK");
					return;
				case EApiError.PasswordInvalid:
					await page.DisplayAlert("Error", "Incorrect password. Please enter correct password and try again", "OK");
					return;
				case EApiError.NoInternent:
					await page.DisplayAlert("Error", "Internet connection problem occured. Turn on your internet cоnnection and try again", "OK");
					return;
				case EApiError.ServerBroken:
					await page.DisplayAlert("Error", "Server error occured. Please try again later", "OK");
					return;
			}
		}

		private async System.Threading.Tasks.Task NavigateToRootPage()
		{
			// Pushing before removing keeps the stack from ever being empty, and removing this
			// page stops Back from returning to it.
			await Navigation.PushAsync(new RootPage
			{
				MasterBehavior = MasterBehavior.SplitOnPortrait
			});

			Navigation.RemovePage(this);
		}

		public async void OnInfoTapped(object sender, EventArgs e)
		{
			await OpenInfoPage("SubscriptionInformation.html");
		}

		public async void OnUseTermsTapped(object sender, EventArgs e)
		{
			await OpenInfoPage("TermsAndConditions.html");
		}

		public async void OnPrivacyPolicyTapped(object sender, EventArgs e)
		{
			await OpenInfoPage("PrivacyPolicy.html");
		}

		/// <summary>
		/// InfoPage rejects a blank name; the names passed here are fixed literals.
		/// </summary>
		private System.Threading.Tasks.Task OpenInfoPage(string fileName) {
			return Navigation.PushAsync(new InfoPage(fileName));
		}

		public async void OnMonthSubscrptionClicked(object sender, EventArgs e)
		{
			// The cast requires this handler to be wired to a Button's Clicked event.
			await MakePurchaseAsync((Button)sender, EPurchases.MonthSubscribe);
		}

		public async void OnYearSubscrptionClicked(object sender, EventArgs e)
		{
			await MakePurchaseAsync((Button)sender, EPurchases.YearSubscribe);
		}

		public async void OnPurchaseClicked(object sender, EventArgs e)
		{
			await MakePurchaseAsync((Button)sender, EPurchases.UnlimitedPurchase);
		}

		public async void OnRestoreClicked(object sender, EventArgs e)
		{
			await RestorePurchaseAsync();
		}
	}
}
