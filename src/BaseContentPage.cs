/*
 * Base for pages that report navigation through events instead of navigating themselves:
 * subclasses call OnOpenPageClicked or OnBackPressed, and subscribers decide what happens.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Emotion_Equalizer
{
	public abstract class BaseContentPage : ContentPage
	{
		public event Action<ScreenVariant> OpenPageClicked;
		public event Action BackPressed;

		protected BaseContentPage()
		{
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
			NavigationPage.SetHasNavigationBar(this, false);
            // Needs a "bgColor" entry in the application resources, read once per page.
            BackgroundColor = (Color)Application.Current.Resources["bgColor"];
		}

		protected void OnOpenPageClicked(ScreenVariant variant)
		{
			OpenPageClicked?.Invoke(variant);
		}

		protected void OnBackPressed()
		{
			BackPressed?.Invoke();
		}
	}
}
