// Stand-in for Xamarin.Forms.Platform.Android's Forms class, headless: Init hands Xamarin.Forms the
// services that a renderer-backed platform would, with no renderer behind them.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class PhoneInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed 1080 by 1920 pixels at scale 3; the real DeviceInfo reads the device's
            /// display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            // The calling thread stands for the main thread.
            public void BeginInvokeOnMainThread(Action action) => action();

            /// <summary>
            /// Throws, so any animation fails here; the real platform returns a working ticker.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException("no animations without a renderer");

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Screen.Print("open " + uri);

            /// <summary>
            /// Runs the callback on a background thread, repeating while it returns true;
            /// Xamarin.Forms on Android runs it on the main thread.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                new Thread(() =>
                {
                    do Thread.Sleep(interval);
                    while (callback());
                }) { IsBackground = true }.Start();
            }

            public void QuitApplication() { }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }
    }
}
