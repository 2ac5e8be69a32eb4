/*
 * Shows one screen variant with two audio players, one for instructions and one for the exercise,
 * and only one of them drives playback at a time. Play clicks choose the active player in
 * currentPlayerControl and its file in currentAudioFile, then hand the file to the shared media
 * manager. The manager's status, progress and failure events are subscribed in OnAppearing and
 * removed in OnDisappearing. Each event handler updates only the active player, on the main
 * thread. A file comes from local storage when offline audio is switched on and the file exists,
 * and from BASE_URL otherwise.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Emotion_Equalizer.Controls;
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions.EventArguments;
using Plugin.MediaManager.Abstractions.Implementations;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public sealed partial class AudioViewPage : BaseContentPage
    {
        /// <summary>
        /// Lock held while the three time values of the active player are written, so they are set
        /// together.
        /// </summary>
        readonly object _sync = new object();
        const string LOCAL_FILE_URL_PREFIX = "file://";

        private IMediaFile InstructionFile { get; set; }
        private IMediaFile ExerciseFile { get; set; }
        private readonly ScreenVariant _screenVariant;

        private IPlaybackController PlaybackController => CrossMediaManager.Current.PlaybackController;
        /// <summary>
        /// File last handed to the media manager from this page; identity comparisons against it
        /// pick the toggle path and filter failures.
        /// </summary>
        private IMediaFile currentAudioFile;
        /// <summary>
        /// Last status applied to the player UI, used to drop repeated status events.
        /// </summary>
        MediaPlayerStatus curStatus;
        /// <summary>
        /// Player control that receives status and time updates; stays null until the first play
        /// click.
        /// </summary>
        Player currentPlayerControl;

        public AudioViewPage(ScreenVariant variant)
        {
            InitializeComponent();

            // Page title and header label both come from the variant's title text.
            Title = lblPage.Text = variant.ToTitle();

            if (variant == ScreenVariant.Introduction)
                exersicesPlayer.Title = "The Importance of Emotions";
            else
                exersicesPlayer.Title = "Exercise";
            
            _screenVariant = variant;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Commands are rebuilt on every appearance because OnDisappearing sets the click
            // commands to null.
            instructionsPlayer.ForwardClickedCommand = new Command((view) => ForwordClicked(InstructionFile));
            instructionsPlayer.PlayClickedCommand = new Command((view) => PlayInstructionsClicked());
            instructionsPlayer.RewindClickedCommand = new Command((view) => RewindClicked(InstructionFile));
            instructionsPlayer.PlayerSlidingBeginCommand = new Command<TimeSpan>(PlayerSlidingBeginned);
            instructionsPlayer.PlayerSlidingEndCommand = new Command<TimeSpan>(PlayerSlidingEnded);
            
            exersicesPlayer.ForwardClickedCommand = new Command((view) => ForwordClicked(ExerciseFile));
            exersicesPlayer.PlayClickedCommand = new Command((view) => PlayExerciseClicked());
            exersicesPlayer.RewindClickedCommand = new Command((view) => RewindClicked(ExerciseFile));
            exersicesPlayer.PlayerSlidingBeginCommand = new Command<TimeSpan>(PlayerSlidingBeginned);
            exersicesPlayer.PlayerSlidingEndCommand = new Command<TimeSpan>(PlayerSlidingEnded);

            // On first appearance no player is active yet, so SetPlayerState does nothing;
            // curStatus is still seeded so the first identical status event is skipped.
            SetPlayerState(CrossMediaManager.Current.Status, nameof(OnAppearing));
            curStatus = CrossMediaManager.Current.Status;

            CrossMediaManager.Current.MediaFailed += OnMediaFailed;
            CrossMediaManager.Current.MediaFileFailed += OnMediaFileFailed;
            CrossMediaManager.Current.StatusChanged += OnPlayingStatusChanged;
            CrossMediaManager.Current.PlayingChanged += OnPlayingChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
            instructionsPlayer.ForwardClickedCommand = null;
            instructionsPlayer.PlayClickedCommand = null;
            instructionsPlayer.RewindClickedCommand = null;
            
            exersicesPlayer.ForwardClickedCommand = null;
            exersicesPlayer.PlayClickedCommand = null;
            exersicesPlayer.RewindClickedCommand = null;

            CrossMediaManager.Current.MediaFailed -= OnMediaFailed;
            CrossMediaManager.Current.MediaFileFailed -= OnMediaFileFailed;
            CrossMediaManager.Current.StatusChanged -= OnPlayingStatusChanged;
            CrossMediaManager.Current.PlayingChanged -= OnPlayingChanged;
        }

        private void OnPlayingChanged(object sender, PlayingChangedEventArgs e)
        {
            // Progress events with zero duration carry no usable length and would show a zero
            // total, so they are ignored.
            if (currentPlayerControl == null || e.Duration == TimeSpan.Zero)
                return;
            
            Device.BeginInvokeOnMainThread(()=>
            {
                currentPlayerControl.IsTimeAvailable = true;
                SetPlayerTimeValue(e.Duration, e.Position);
            });
        }

        private void SetPlayerTimeValue(TimeSpan totalTime, TimeSpan elapsedTime)
        {
            lock (_sync)
            {
                currentPlayerControl.TotalTime = totalTime;
                currentPlayerControl.ElapsedTime = elapsedTime;
                // Remaining time is derived, e.g. total 3:00 and elapsed 1:15 give 1:45.
                currentPlayerControl.RemainingTime = totalTime - elapsedTime;
            }
        }

        private void SetPlayerState(MediaPlayerStatus status, string methodName)
        {
            if (currentPlayerControl == null)
                return;
            // The spinner shows only for Loading and Buffering; any other status hides it.
            currentPlayerControl.IsLoadingVisible = status == MediaPlayerStatus.Loading || status == MediaPlayerStatus.Buffering;

            // Statuses other than Paused, Stopped and Playing leave the play toggle as it was.
            if (status == MediaPlayerStatus.Paused || status == MediaPlayerStatus.Stopped)
            {
                currentPlayerControl.IsPlayToggled = false;
            }
            else if (status == MediaPlayerStatus.Playing)
            {
                currentPlayerControl.IsPlayToggled = true;
            }
        }

        private void OnPlayingStatusChanged(object sender, Plugin.MediaManager.Abstractions.EventArguments.StatusChangedEventArgs e)
        {
            // Unchanged statuses are dropped; with no active player curStatus is not updated
            // either, so the next status event is still applied once a player exists.
            if (curStatus == e.Status)
                return;
            if (currentPlayerControl == null)
                return;

            curStatus = e.Status;

            Device.BeginInvokeOnMainThread(() =>
            {
                SetPlayerState(e.Status, "OnPlayingStatusChanged");
            });
        }

        private void OnMediaFailed(object sender, MediaFailedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                ShowPlayOnCurrentTrack();
                await DisplayAlert("Alert", "Something went wrong, please try again", "OK");
            });
        }

        private void OnMediaFileFailed(object sender, MediaFileFailedEventArgs e )
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Protect agains unable to get URL
                var url = e.File?.Url;
                if (url == null)
                    return;

                var isSwitchedOn = Constants.isSwitched();
                var isAudioFileCreated =
                    url.StartsWith(LOCAL_FILE_URL_PREFIX, StringComparison.InvariantCulture) 
                    && File.Exists(url.Substring(LOCAL_FILE_URL_PREFIX.Length));
                
                // Failures of a file other than the current one are ignored, and so are failures
                // of an existing local file while offline audio is switched on; no alert appears
                // in either case.
                var shouldSkip = e.File != currentAudioFile
                                 || (isSwitchedOn && isAudioFileCreated);
                
                if (shouldSkip)
                    return;
                
                ShowPlayOnCurrentTrack();
                await DisplayAlert("Alert", "Something went wrong, please try again", "OK");
            });
        }

        private async void PlayInstructionsClicked()
        {
            // A null file or a different current file means a fresh start of this track; otherwise
            // the click toggles play and pause on the same track.
            if (InstructionFile == null || currentAudioFile != InstructionFile)
            {
                if(currentAudioFile != null)
                {
                    await CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.MediaQueue.Clear();

                    ShowPlayOnCurrentTrack();
                    // This resets the time display of the player that was active before. It must
                    // run before currentPlayerControl is reassigned below; a one-second total
                    // avoids a zero length.
                    SetPlayerTimeValue(TimeSpan.FromSeconds(1), TimeSpan.Zero);
                }

                // The toggle and spinner are set before the file is built and played, so the
                // button reacts before loading finishes.
                currentPlayerControl = instructionsPlayer;
                currentPlayerControl.IsPlayToggled = true;
                currentPlayerControl.IsLoadingVisible = true;

                // A new media file object is built on every fresh start, so a switched offline
                // setting or a newly downloaded file is honoured.
                InstructionFile = CreateInstructionMediaFile();
                currentAudioFile = InstructionFile;

                await CrossMediaManager.Current.Play(InstructionFile);
            }
            else
            {
                // Toggle path: when playing (toggled true), the spinner is hidden and the button
                // shows play; when paused, the spinner shows until a Playing status clears it.
                currentPlayerControl.IsLoadingVisible = !currentPlayerControl.IsPlayToggled;
                currentPlayerControl.IsPlayToggled = !currentPlayerControl.IsPlayToggled;

                await PlaybackController.PlayPause();
            }
        }

        /// <summary>
        /// Same flow as PlayInstructionsClicked, using the exercise player and the exercise file.
        /// </summary>
        private async void PlayExerciseClicked()
        {
            if (ExerciseFile == null || currentAudioFile != ExerciseFile)
            {
                if(currentAudioFile != null)
                {
                    await CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.MediaQueue.Clear();

                    ShowPlayOnCurrentTrack();
                    SetPlayerTimeValue(TimeSpan.FromSeconds(1), TimeSpan.Zero);
                }

                currentPlayerControl = exersicesPlayer;
                currentPlayerControl.IsPlayToggled = true;
                currentPlayerControl.IsLoadingVisible = true;

                ExerciseFile = CreateExersiceMediaFile();
                currentAudioFile = ExerciseFile;

                await CrossMediaManager.Current.Play(ExerciseFile);
            }
            else
            {
                currentPlayerControl.IsLoadingVisible = !currentPlayerControl.IsPlayToggled;
                currentPlayerControl.IsPlayToggled = !currentPlayerControl.IsPlayToggled;

                await PlaybackController.PlayPause();
            }
        }

        private async void ForwordClicked(IMediaFile track)
        {
            // Acts only when the given track is the one in the queue and it is playing; otherwise
            // the click does nothing.
            if (track != CrossMediaManager.Current.MediaQueue.Current ||
                CrossMediaManager.Current.Status != MediaPlayerStatus.Playing)
                return;

            // E.g. duration 5:00 at position 4:40 leaves 20 s, above 15, so it seeks to 4:55; at
            // 4:50 only 10 s remain, so playback stops and the player shows play.
            var forwordTime= CrossMediaManager.Current.Duration - CrossMediaManager.Current.Position;
            if (forwordTime.TotalSeconds > Constants.TIME_SWITCH_SECONDS)
            {
                await CrossMediaManager.Current.Seek(CrossMediaManager.Current.Position + TimeSpan.FromSeconds(Constants.TIME_SWITCH_SECONDS));
            }
            else
            {
                await PlaybackController.Stop();
                ShowPlayOnCurrentTrack();
            }
        }

        private async void RewindClicked(IMediaFile track)
        {
            if (track != CrossMediaManager.Current.MediaQueue.Current ||
                CrossMediaManager.Current.Status != MediaPlayerStatus.Playing)
                return;

            // E.g. at 0:40 this seeks back to 0:25; at 0:10 there is not 15 s to go back, so
            // playback stops instead.
            if (CrossMediaManager.Current.Position.TotalSeconds > Constants.TIME_SWITCH_SECONDS)
            {
                await CrossMediaManager.Current.Seek(CrossMediaManager.Current.Position - TimeSpan.FromSeconds(Constants.TIME_SWITCH_SECONDS));
            }
            else
            {
                await PlaybackController.Stop();
                ShowPlayOnCurrentTrack();
            }
        }

        private void PlayerSlidingBeginned(TimeSpan timeSpan)
        {
            if (currentPlayerControl == null)
                return;

            // Stops the control's own timer from moving the position while the user drags the
            // slider.
            currentPlayerControl.BlockTimerAutoinkrement = true;
        }

        private async void PlayerSlidingEnded(TimeSpan timeSpan)
        {
            if (currentPlayerControl == null)
                return;

            // The seek is awaited before the timer is released; on iOS the timer stays blocked for
            // three more seconds after the seek.
            await CrossMediaManager.Current.Seek(timeSpan);

            if(Device.RuntimePlatform == Device.iOS)
                await Task.Delay(3000);
            
            currentPlayerControl.BlockTimerAutoinkrement = false;
        }

        /// <summary>
        /// Puts the active player back to its idle look: no spinner, no time display and the play
        /// button shown.
        /// </summary>
        private void ShowPlayOnCurrentTrack()
        {
            if (currentPlayerControl == null)
                return;

            currentPlayerControl.IsLoadingVisible = false;
            currentPlayerControl.IsTimeAvailable = false;
            currentPlayerControl.IsPlayToggled = false;
        }

        protected override bool OnBackButtonPressed()
        {
            OnBackPressed();
            // Returning true marks the back press as handled, so the base page's OnBackPressed
            // alone decides what happens.
            return true;
        }

        private async void OnShowWrittenInstructionClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new InfoPage(_screenVariant.ToLocalHtmlName()));
        }

        private IMediaFile CreateInstructionMediaFile()
        {
            // Item1 of the variant's file-name pair is the instruction track and Item2 is the
            // exercise track.
            var fileNames = _screenVariant.GetFileNamesTuple();
            return CreateMediaFile(fileNames.Item1);
        }

        private IMediaFile CreateExersiceMediaFile()
        {
            var fileNames = _screenVariant.GetFileNamesTuple();
            return CreateMediaFile(fileNames.Item2);
        }

        private IMediaFile CreateMediaFile(string fileName)
        {
            var paths = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var fileLocalPath = Path.Combine(paths, fileName);
            
            // A local copy is used only when offline audio is switched on, the preference keyed by
            // this file name is true and the file exists in the Personal folder; otherwise the
            // track is streamed from BASE_URL plus the file name.
            if (Constants.isSwitched() && Constants.isAudio(fileName) && File.Exists(fileLocalPath))
            {
                return new MediaFile(LOCAL_FILE_URL_PREFIX+fileLocalPath, MediaFileType.Audio);
            }
            else
            {
                return new MediaFile(Constants.BASE_URL + fileName, MediaFileType.Audio);
            }
        }
    }
}
