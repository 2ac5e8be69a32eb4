/*
 * Adds a bindable HasBorder flag to the Xamarin.Forms Entry, defaulting to false, so XAML and
 * bindings can set it.
 */
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create("HasBorder", typeof(bool), typeof(ExtendedEntry), false);

        public bool HasBorder { get { return (bool)GetValue(HasBorderProperty); } set { SetValue(HasBorderProperty, value); } }
    }
}
