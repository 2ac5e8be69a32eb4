/*
 * Maps a file name to a full path; LocalPathResolver gives the Android one.
 */
namespace Emotion_Equalizer
{
    public interface ILocalPathResolver
    {
        string GetFullPath(string fileName);
    }
}
