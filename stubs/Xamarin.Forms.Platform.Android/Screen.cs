// Stand-in for the phone's screen and touchscreen, as text: prints what is shown and finds the element
// that a finger would touch. The host and the tests drive the app through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        public static readonly List<string> Lines = new List<string>();

        public static Page Page { get; internal set; }
        public static Page Drawer { get; internal set; }

        public static void Print(string line)
        {
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void Show(Page page)
        {
            var text = new StringBuilder($"== {page.GetType().Name} \"{page.Title}\"");
            foreach (Element element in Visible(page))
            {
                string line = Describe(element);
                if (line != null)
                    text.Append("\n  ").Append(line);
            }
            Print(text.ToString());
        }

        public static void Show()
        {
            if (Page != null) Show(Page);
            if (Drawer != null) Show(Drawer);
        }

        /// <summary>The element on the shown pages (the drawer first while it is open) with this text, x:Name or type.</summary>
        /// <summary>"PARENT/KEY" looks inside the element that PARENT finds.</summary>
        public static T Find<T>(string key) where T : Element
        {
            int slash = key.IndexOf('/');
            var inside = slash < 0 ? new Element[] { Drawer, Page }.Where(p => p != null) : new[] { Find<Element>(key.Substring(0, slash)) };
            key = key.Substring(slash + 1);
            return inside.SelectMany(Visible).OfType<T>().FirstOrDefault(e => e.StyleId == key || Text(e) == key || e.GetType().Name == key)
                ?? throw new InvalidOperationException("nothing on the screen is " + key);
        }

        public static void Tap(string key)
        {
            switch (Find<View>(key))
            {
                case Button button:
                    if (button.IsEnabled) ((IButtonController)button).SendClicked();
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case View view:
                    // Every tap recognizer fires on a single tap, whatever its
                    // NumberOfTapsRequired; a real touch fires only those needing one tap.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(view);
                    break;
            }
        }

        public static void Type(string name, string text) => Find<Entry>(name).Text = text;

        public static void Drag(string name, double value)
        {
            var slider = Find<Slider>(name);
            ((ISliderController)slider).SendDragStarted();
            // Jumps straight to the value between the drag events, where a finger would pass
            // through the values on the way, each raising ValueChanged.
            slider.Value = value;
            ((ISliderController)slider).SendDragCompleted();
        }

        static IEnumerable<Element> Visible(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                // Invisible elements and nested pages are skipped along with everything inside
                // them, but an element that is covered or laid out off-screen is still found.
                if (child is VisualElement visual && !visual.IsVisible || child is Page)
                    continue;
                yield return child;
                foreach (Element descendant in Visible(child))
                    yield return descendant;
            }
        }

        static string Text(Element element) => element switch
        {
            Label label => label.Text,
            Button button => button.Text,
            Entry entry => entry.Placeholder,
            _ => null
        };

        static string Describe(Element element)
        {
            string name = element.StyleId == null ? "" : element.StyleId + " ";
            switch (element)
            {
                case Label label:
                    return name + label.Text;
                case Button button:
                    return $"{name}[{button.Text}]" + (button.IsEnabled ? "" : " (disabled)");
                case Entry entry:
                    return $"{name}<{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}>";
                case Switch toggle:
                    return $"{name}[Switch {(toggle.IsToggled ? "on" : "off")}]";
                case Slider slider:
                    return $"{name}[Slider {slider.Value:0} of {slider.Maximum:0}]";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "(spinner)" : null;
                case WebView web:
                    return $"{name}[WebView {(web.Source as UrlWebViewSource)?.Url}]";
                default:
                    return null;
            }
        }
    }
}
