// Stand-in for HockeySDK.Xamarin: crash and usage reporting has no service here; registration is accepted
// and nothing is sent.
namespace HockeyApp.Android
{
    public static class CrashManager
    {
        public static void Register(global::Android.App.Activity activity, string appId) { }
    }
}

namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        public static void Register(global::Android.App.Application application, string appId) { }
    }
}
