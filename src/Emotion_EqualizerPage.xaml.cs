/*
 * Home screen page whose event handlers each pass one fixed ScreenVariant to OnOpenPageClicked,
 * which comes from BaseContentPage.
 */
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public sealed partial class Emotion_EqualizerPage : BaseContentPage
    {
        public Emotion_EqualizerPage()
        {
            InitializeComponent();
            // Title is set after InitializeComponent, so it replaces any title given in the
            // markup.
            Title = "Home Screen";
        }

        private void OpenIntroductionView(object sender, System.EventArgs args)
        {
            // Every handler ignores sender and args, so the chosen screen depends only on which
            // handler fires.
            OnOpenPageClicked(ScreenVariant.Introduction);
        }

        private void OpenVerbalAndWrittenView(object sender, System.EventArgs args)
        {
            OnOpenPageClicked(ScreenVariant.VerbalAndWritten);
        }

        private void OpenSoundsAndPhysicalMovementView(object sender, System.EventArgs args)
        {
            OnOpenPageClicked(ScreenVariant.SoundsAndPhysicalMovement);
        }

        private void OpenNoticeAllowWelcomeView(object sender, System.EventArgs args)
        {
            OnOpenPageClicked(ScreenVariant.NoticeAllowWelcome);
        }

        private void OpenSafePlaceView(object sender, System.EventArgs args)
        {
            OnOpenPageClicked(ScreenVariant.SafePlace);
        }

        private void OpenMoreInfoView(object sender, System.EventArgs args)
        {
            OnOpenPageClicked(ScreenVariant.MoreInfo);
        }
    }
}
