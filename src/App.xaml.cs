/*
 * Sets up the app: it builds its shared services only when they are first read, and it picks the
 * first screen. With no stored login the user goes to the login page. Otherwise the billing state
 * chooses between the root page and the purchase page. The constructor stores the instance in
 * CurrentInstance, so other code can switch screens through the public navigation methods. Each
 * navigation puts a new NavigationPage in MainPage, which drops the earlier back stack.
 */
using Emotion_Equalizer.Controls;
using Emotion_Equalizer.Logic.Services;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public partial class App : Application
    {
        private static IInAppBillingService _billingService;
        private static IDialogsService _dialogsService;
        private static IEqualizerApiService _equalizerApiService;
        private static ILocalStorageService _localStorageService;

        public static App CurrentInstance { get; set; }

        public static IInAppBillingService BillingService
        {
            get
            {
                if (_billingService == null)
                {
                    _billingService = new InAppBillingService();
                }

                return _billingService;
            }
        }

        public static IDialogsService DialogsService
        {
            get
            {
                if (_dialogsService == null)
                {
                    // This instance is not built here; Xamarin.Forms DependencyService returns
                    // whichever implementation is registered for IDialogsService.
                    _dialogsService = DependencyService.Get<IDialogsService>();
                }

                return _dialogsService;
            }
        }

        public static IEqualizerApiService EqualizerApiService
        {
            get
            {
                if (_equalizerApiService == null)
                {
                    _equalizerApiService = new EqualizerApiService();
                }

                return _equalizerApiService;
            }
        }

        public static ILocalStorageService LocalStorageService
        {
            get
            {
                if (_localStorageService == null)
                {
                    // The storage service wraps the settings plugin's current instance, so values
                    // are kept in the platform settings store.
                    _localStorageService = new LocalStorageService(Plugin.Settings.CrossSettings.Current);
                }

                return _localStorageService;
            }
        }

        public App()
        {
            InitializeComponent();
            CurrentInstance = this;

            SetupMainPage();
        }

        private void OpenDrawer(object sender, System.EventArgs e)
        {
            // The cast works because every navigation method sets MainPage to a NavigationPage. If
            // the login or purchase page is showing, "as" gives null and the drawer is not opened.
            RootPage rootPage = ((NavigationPage)this.MainPage).CurrentPage as RootPage;
            if (rootPage != null)
            {
                rootPage.IsPresented = true;
            }


        }

        private void SetupMainPage()
        {
            var login = LocalStorageService.Load<string>("login");
            // If nothing is stored under "login", the user goes to the login page, and the return
            // skips the billing check.
            if (login == null)
            {
                NavigateToLoginPage();
                return;
            }

            if (BillingService.HasAnyProductBeenPurchasedOrFreePeriod())
                NavigateToRootPage();
            else
                NavigateToPurchasePage();
        }

        private void NavigateToLoginPage()
        {
            MainPage = new NavigationPage(new LoginPage()); // DON'T TOUCH IT!!!! 
        }

        public void NavigateToRootPage()
        {
            // Popover makes the drawer slide over the content instead of sitting beside it.
            MainPage = new NavigationPage(new RootPage { MasterBehavior = MasterBehavior.Popover });
        }

        public void NavigateToPurchasePage()
        {
            MainPage = new NavigationPage(new PurchasePage { IsMainPage = true }); // DON'T TOUCH IT!!!! 
        }
    }
}
