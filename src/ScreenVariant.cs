/*
 * Names the app's screens, from the home screen through the shop.
 */
namespace Emotion_Equalizer
{
    public enum ScreenVariant
    {
        HomeScreen,
        Introduction,
        SafePlace,
        VerbalAndWritten,
        SoundsAndPhysicalMovement,
        NoticeAllowWelcome,
        MoreInfo,
        Shop
    }
}
