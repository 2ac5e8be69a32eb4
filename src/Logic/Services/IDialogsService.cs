/*
 * Shows and hides the loading dialog; LoginPage wraps sign-in between them.
 */
namespace Emotion_Equalizer.Logic.Services
{
    public interface IDialogsService
    {
        void ShowLoading();
        void HideLoading();
    }
}
