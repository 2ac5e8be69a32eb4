/*
 * Hosts the app's navigation: a menu pane, plus a detail pane that wraps the current content page
 * in a NavigationPage. The menu and each content page raise OpenPageClicked with a screen choice,
 * and content pages also raise BackPressed. Both routes go through ChangePage, which stops media,
 * unhooks the old page, builds and hooks the new page, then closes the menu. The last chosen
 * screen is remembered, so choosing it again only closes the menu.
 */
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions.Enums;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public class RootPage : MasterDetailPage
    {
        /// <summary>
        /// Holds the enum's default value until the first successful change.
        /// </summary>
        private ScreenVariant _prevScreenVariant;

        public RootPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            MenuPage menuPage = new MenuPage();
            menuPage.OpenPageClicked += OnOpenPageClicked;

            BaseContentPage mainPage = new Emotion_EqualizerPage();
            mainPage.OpenPageClicked += OnOpenPageClicked;
            mainPage.BackPressed += OnBackPressed;

            Master = menuPage;
            Detail = new NavigationPage(mainPage);
        }

        /// <summary>
        /// Because this is async void, callers do not wait for it, and exceptions from the awaited
        /// Stop are not passed back to them.
        /// </summary>
        private async void ChangePage(ScreenVariant variant)
        {
            if (variant == _prevScreenVariant)
            {
                IsPresented = false;
                return;
            }

            // Playback is stopped and the queue cleared before switching, so audio from the old
            // page does not carry over to the new one.
            if (CrossMediaManager.Current.Status != MediaPlayerStatus.Stopped && CrossMediaManager.Current.Status != MediaPlayerStatus.Failed)
            {
                await CrossMediaManager.Current?.Stop();
                CrossMediaManager.Current?.MediaQueue.Clear();
            }

            if (Detail != null)
            {
                // Expects the detail to be a NavigationPage whose current page is a
                // BaseContentPage, as both assignments here set it. Unhooking stops the discarded
                // page from still driving navigation.
                BaseContentPage mainPage = (BaseContentPage)((NavigationPage)Detail).CurrentPage;
                mainPage.OpenPageClicked -= OnOpenPageClicked;
                mainPage.BackPressed -= OnBackPressed;
            }

            BaseContentPage page;
            switch (variant)
            {
                case ScreenVariant.HomeScreen:
                    page = new Emotion_EqualizerPage();
                    break;
                case ScreenVariant.MoreInfo:
                    page = new MoreInfoPage();
                    break;
                case ScreenVariant.Shop:
                    page = new PurchasePage();
                    break;
                // Any other variant is treated as an audio screen built from that variant.
                default:
                    page = new AudioViewPage(variant);
                    break;
            }
            page.OpenPageClicked += OnOpenPageClicked;
            page.BackPressed += OnBackPressed;
            Detail = new NavigationPage(page);
            _prevScreenVariant = variant;
            IsPresented = false;
        }

        private void OnOpenPageClicked(ScreenVariant variant)
        {
            ChangePage(variant);
        }

        private void OnBackPressed()
        {
            ChangePage(ScreenVariant.HomeScreen);
        }
    }
}
