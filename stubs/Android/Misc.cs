// Stand-in for the rest of Mono.Android that the app names: Bundle, the GeneratedEnum attribute, the
// window and its flags, and Color.
using System;

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Graphics
{
    public struct Color
    {
        public int R, G, B;

        public static Color Rgb(int red, int green, int blue) => new Color { R = red, G = green, B = blue };
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { Fullscreen = 1024 }

    /// <summary>The text screen has no full-screen mode and no status bar: the window takes both and shows neither.</summary>
    public class Window
    {
        public void ClearFlags(WindowManagerFlags flags) { }

        public void SetStatusBarColor(Graphics.Color color) { }
    }
}
