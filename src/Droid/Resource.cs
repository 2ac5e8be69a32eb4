// Written by hand: the Android build generates this class from Resources/; only the ids the code names.
namespace Emotion_Equalizer.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }
    }
}
