/*
 * A white label with a transparent background, used as a menu link, with a per-platform font and a
 * 30-unit left margin.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Emotion_Equalizer
{
    public class MainLink : Label
    {
        public MainLink(string name)
        {
            Text = name;
            TextColor = Color.White;
            BackgroundColor = Color.Transparent;
            FontSize = 20;
            HorizontalOptions = LayoutOptions.StartAndExpand;
            VerticalTextAlignment = TextAlignment.Center;
            // Arguments are in iOS, Android, Windows Phone order; the last platform gets an empty
            // font family.
            FontFamily = Device.OnPlatform("Myriad Pro", "MyriadPro_Regular.otf#Myriad Pro", "");
            Margin = new Thickness(30, 5, 0, 5);
        }
    }
}
