// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity, headless: it does what the
// renderers would for the app's pages: enables each page as it joins the app, sends Appearing and
// Disappearing as the shown page changes, shows pages, the drawer and alerts on the Screen, and answers
// each alert with its cancel button.
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                Screen.Print($"alert {alert.Title}: {alert.Message} [{alert.Cancel}]");
                // Answers at once as if the cancel button were pressed; the real activity shows a
                // dialog and waits for the user.
                alert.SetResult(false);
            });
            application.DescendantAdded += (sender, e) => Update();
            application.DescendantRemoved += (sender, e) => Update();
            application.PropertyChanged += (sender, e) => Update();
            Update();
        }

        public override void OnBackPressed()
        {
            // An unhandled back only prints here; the real activity passes it to Android, which
            // closes the activity.
            if (_application?.MainPage?.SendBackButtonPressed() != true)
                Screen.Print("back: the app closes");
        }

        protected override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            base.OnDestroy();
        }

        void Update()
        {
            lock (this)
            {
                Enable(_application.MainPage);
                Page shown = Shown(_application.MainPage, out MasterDetailPage drawerHolder);
                if (shown != Screen.Page)
                {
                    var hidden = Screen.Page;
                    Screen.Page = shown;
                    ((IPageController)hidden)?.SendDisappearing();
                    ((IPageController)shown)?.SendAppearing();
                    Screen.Show(shown);
                }
                Page drawer = drawerHolder != null && drawerHolder.IsPresented ? drawerHolder.Master : null;
                if (drawer != Screen.Drawer)
                {
                    Screen.Drawer = drawer;
                    if (drawer != null)
                        Screen.Show(drawer);
                }
            }
        }

        void Enable(Element element)
        {
            if (element is Page page && !page.IsPlatformEnabled)
            {
                page.IsPlatformEnabled = true;
                if (page is MasterDetailPage || page is NavigationPage)
                    page.PropertyChanged += OnContainerChanged;
            }
            if (element is Page)
                foreach (Element child in ((IElementController)element).LogicalChildren)
                    Enable(child);
        }

        void OnContainerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MasterDetailPage.IsPresented) || e.PropertyName == nameof(MasterDetailPage.Detail)
                || e.PropertyName == nameof(NavigationPage.CurrentPage))
                Update();
        }

        static Page Shown(Page page, out MasterDetailPage drawerHolder)
        {
            drawerHolder = null;
            while (true)
            {
                if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else if (page is MasterDetailPage masterDetail)
                    page = (drawerHolder = masterDetail).Detail;
                else
                    return page;
            }
        }
    }
}
