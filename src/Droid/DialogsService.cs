/*
 * Shows an Android progress dialog reading "Loading..." on Forms.Context and dismisses it on
 * HideLoading. A hide with no dialog showing does nothing, and the assembly attribute registers
 * the class for DependencyService.
 */
using Android.App;
using Emotion_Equalizer.Droid;
using Emotion_Equalizer.Logic.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(DialogsService))]
namespace Emotion_Equalizer.Droid
{
    public class DialogsService : IDialogsService
    {
        private ProgressDialog _loading;

        public void ShowLoading()
        {
            _loading = ProgressDialog.Show(Forms.Context, null, "Loading...");
        }

        public void HideLoading()
        {
            _loading?.Dismiss();
            _loading = null;
        }
    }
}
