/*
 * Maps a file name to its URL in the Android assets folder and registers for DependencyService.
 * For example, "a.mp3" becomes the asset prefix plus "a.mp3", with no check that the file exists.
 */
using Emotion_Equalizer.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(LocalPathResolver))]
namespace Emotion_Equalizer.Droid
{
    public class LocalPathResolver : ILocalPathResolver
    {
        public string GetFullPath(string fileName)
        {
            return "file:///android_asset/" + fileName;
        }
    }
}
