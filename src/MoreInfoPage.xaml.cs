/*
 * Shows a More Info page whose three tappable labels open the website, a feedback email draft and
 * the coaching page through the platform's URI handler. The back button is handled the same way as
 * on the audio page.
 */
using System;
using Plugin.MediaManager;
using Xamarin.Forms;

namespace Emotion_Equalizer
{    
    public sealed partial class MoreInfoPage : BaseContentPage
    {
        public MoreInfoPage()
        {
            InitializeComponent();

            Title = "More Info";
            
            lbl_openwebsite.GestureRecognizers.Add(new TapGestureRecognizer(
                (view) => OpenWebsite()));
            
            lbl_openmail.GestureRecognizers.Add(new TapGestureRecognizer(
                (view) => OpenMail()));
            
            lbl_contactus.GestureRecognizers.Add(new TapGestureRecognizer(
                (view) => ContactUs()));
        }

        private void OpenWebsite()
        {
            // Each link passes a fixed string to OpenUri, which builds a Uri and lets the system
            // open a browser or mail app.
            OpenUri("http://coaching-site.example");
        }

        private void OpenMail()
        {
            // The mailto URI pre-fills the subject line of the feedback email.
            OpenUri("mailto:feedback@coaching-site.example?Subject=EmotionEqualizerFeedback");
        }
        
        private void ContactUs()
        {
            OpenUri("http://coaching-site.example/coaching");
        }
        
        private void OpenUri(string uri)
        {
            Device.OpenUri(new Uri(uri));
        }
        
        protected override bool OnBackButtonPressed()
        {
            OnBackPressed();
            // Returning true marks the back press as handled, leaving it to the base page's
            // OnBackPressed.
            return true;
        }
    }
}
