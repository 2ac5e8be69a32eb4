/*
 * Holds app-wide names and settings: audio file names, purchase IDs, remote addresses, media
 * action strings, the seek step and the subscription text. It also reads and writes the
 * "Audio_File" Android shared preferences. AudioViewPage checks these preferences with a file name
 * as the key to decide between a local and a streamed track, and checks the is_switchedOn key for
 * the offline audio switch.
 */
using Android.Content;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public static class Constants
    {
        /// <summary>
        /// Preference key names; they are static fields, not constants, so they can be reassigned
        /// at run time.
        /// </summary>
        public static string is_downloading = "is_downloading";
        public static string is_switchedOn = "is_switchedOn";

        /// <summary>
        /// The download base, from which AudioViewPage also streams.
        /// </summary>
        public const string BASE_URL = "http://coaching-site.example/audio/";

        public static class FileNames
        {
            public const string INTRODUCTION_INSTRUCTIONS = "IntroductionInstructions.mp3";
            public const string INTRODUCTION_EXERCISE = "IntroductionExercise.mp3";

            public const string VERBAL_WRITTEN_INSTRUCTIONS = "VerbalMentalInstructions.mp3";
            public const string VERBAL_WRITTEN_EXERCISE = "VerbalMentalExercise.mp3";

            public const string SOUNDS_PHYSICAL_MOVEMENT_INSTRUCTIONS = "SoundsPhysicalMovementInstructions.mp3";
            public const string SOUNDS_PHYSICAL_MOVEMENT_EXERCISE = "SoundsPhysicalMovementExercise.mp3";

            public const string NOTICE_ALLOW_WELCOME_INSTRUCTIONS = "NoticeAllowWelcomeInstructions.mp3";
            public const string NOTICE_ALLOW_WELCOME_EXERCISE = "NoticeAllowWelcomeExercise.mp3";

            public const string SAFE_PLACE_INSTRUCTIONS = "SafePlaceInstructions.mp3";
            public const string SAFE_PLACE_EXERCISE = "SafePlaceExercise.mp3";
        }

        #region In App Purchases

        public static class PurchasesIDs
        {
            public const string MONTH_SUBSCRIBE = "month_subscribe";
            public const string YEAR_SUBSCRIBE = "year_subscribe";
            public const string UNLIMITED_PURCHASE = "unlimite_purchase";
        }

        public const string EQUALIZER_API_URL = "http://api-host.example/api/v1";

        #endregion

        /// <summary>
        /// Prefix that makes the four action strings below unique, e.g. Play becomes the prefix
        /// followed by "PLAY".
        /// </summary>
        internal const string Package = "com.companyname.emotion_equalizer.";

        public const string Play = Package + "PLAY";
        public const string Pause = Package + "PAUSE";
        public const string Backword = Package + "BACKWORD";
        public const string Foreword = Package + "FOREWORD";

        /// <summary>
        /// Seek step in seconds for the forward and rewind buttons; it also sets how close to
        /// either end of a track those buttons stop playback.
        /// </summary>
        public const byte TIME_SWITCH_SECONDS = 15;

        public const string SubscriptionInfo = "• Payment will be charged to iTunes Account at confirmation of purchase.\r\n" +
                                               "• Subscription will not automatically renew. Account will not be charged for renewal.\r\n" +
                                               "• Subscriptions are shareable across all of the user's devices.\r\n" +
                                               "• Subscriptions may be managed by the user in Account Settings after purchase.";

        /// <summary>
        /// Stores a boolean under the key and writes it at once with Commit; AudioViewPage passes
        /// audio file names as keys.
        /// </summary>
        public static void saveAudioKey(string key, bool isValue)
        {
            var prefs = Forms.Context.GetSharedPreferences("Audio_File", FileCreationMode.Append);
            var prefEditor = prefs.Edit();
            prefEditor.PutBoolean(key, isValue);
            prefEditor.Commit();
        }

        /// <summary>
        /// Returns false when the key was never saved.
        /// </summary>
        public static bool isAudio(string key)
        {
            var prefs = Forms.Context.GetSharedPreferences("Audio_File", FileCreationMode.Append);
            return prefs.GetBoolean(key, false);
        }

        /// <summary>
        /// Reads the offline audio switch; it is off until something saves is_switchedOn as true.
        /// </summary>
        public static bool isSwitched()
        {
            var prefs = Forms.Context.GetSharedPreferences("Audio_File", FileCreationMode.Append);
            return prefs.GetBoolean(is_switchedOn, false);
        }
    }
}
