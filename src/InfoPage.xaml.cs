/*
 * Shows a local HTML file in a web view, resolving the short name to a full path through
 * ILocalPathResolver when the page first appears.
 */
using System;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
	public partial class InfoPage : ContentPage
	{
		readonly string _shortName;

		public InfoPage(string shortName)
		{
			if (string.IsNullOrWhiteSpace(shortName)) throw new ArgumentException("HTML name is invalid", nameof(shortName));

			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			_shortName = shortName;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			NavigationPage.SetHasNavigationBar(this, true);

			// The source is set only once, so coming back to this page keeps the loaded document.
			if (_webView.Source != null) return;

			_webView.Source = new UrlWebViewSource
			{
				Url = DependencyService.Get<ILocalPathResolver>().GetFullPath(_shortName)
			};
		}
	}
}
