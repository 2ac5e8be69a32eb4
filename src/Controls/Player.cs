/*
 * Builds the track player view and moves its time display forward on its own between outside
 * updates. Button clicks and slider drags only forward to the command properties, while callers
 * set the title, the times and the visibility flags. Turning IsPlayToggled on starts a one-second
 * Device timer. Each tick adds a second to the elapsed time, until a tick finds play off.
 * BlockTimerAutoinkrement and IsTimeAvailable pause the counting without ending the timer.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Emotion_Equalizer.Controls
{
    /// <summary>
    /// One track's controls: title, rewind, play/pause and forward buttons, a loading indicator, and a
    /// slider with elapsed and remaining time while the time is known. Each button runs its command with
    /// the button as parameter.
    /// </summary>
    public class Player : ContentView
    {
        private readonly Label _title = new Label { FontSize = 18 };
        private readonly Button _playButton = new Button { Text = "Play" };
        private readonly ActivityIndicator _loading = new ActivityIndicator { IsRunning = true, IsVisible = false };
        /// <summary>
        /// Slider values are seconds: Maximum follows TotalTime, Value follows ElapsedTime, and
        /// swipe values are read back as seconds.
        /// </summary>
        private readonly ExtendedSlider _slider = new ExtendedSlider { StyleId = "slider", Maximum = 1 };
        private readonly Label _elapsedLabel = new Label();
        private readonly Label _remainingLabel = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
        private readonly StackLayout _timeLayout;
        /// <summary>
        /// _isTimerRunning stays true from the moment a timer starts until a tick returns false,
        /// which keeps at most one timer alive.
        /// </summary>
        private bool _isPlayToggled, _isTimerRunning;
        private TimeSpan _totalTime, _elapsedTime, _remainingTime;

        public Player()
        {
            var rewindButton = new Button { Text = "<<" };
            var forwardButton = new Button { Text = ">>" };
            rewindButton.Clicked += (sender, e) => RewindClickedCommand?.Execute(sender);
            _playButton.Clicked += (sender, e) => PlayClickedCommand?.Execute(sender);
            forwardButton.Clicked += (sender, e) => ForwardClickedCommand?.Execute(sender);
            // A slider value of 83.5 reaches the command as the TimeSpan 00:01:23.5.
            _slider.SwipeBeginCommand = new Command<double>((value) => PlayerSlidingBeginCommand?.Execute(TimeSpan.FromSeconds(value)));
            _slider.SwipeEndCommand = new Command<double>((value) => PlayerSlidingEndCommand?.Execute(TimeSpan.FromSeconds(value)));

            _timeLayout = new StackLayout
            {
                IsVisible = false,
                Children =
                {
                    _slider,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _elapsedLabel, _remainingLabel } }
                }
            };
            Content = new StackLayout
            {
                Children =
                {
                    _title,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { rewindButton, _playButton, forwardButton, _loading } },
                    _timeLayout
                }
            };
        }

        public ICommand PlayClickedCommand { get; set; }
        public ICommand ForwardClickedCommand { get; set; }
        public ICommand RewindClickedCommand { get; set; }
        public Command<TimeSpan> PlayerSlidingBeginCommand { get; set; }
        public Command<TimeSpan> PlayerSlidingEndCommand { get; set; }

        /// <summary>
        /// Holds the timer while the slider is dragged.
        /// </summary>
        public bool BlockTimerAutoinkrement { get; set; }

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public bool IsLoadingVisible
        {
            get { return _loading.IsVisible; }
            set { _loading.IsVisible = value; }
        }

        public bool IsTimeAvailable
        {
            get { return _timeLayout.IsVisible; }
            set { _timeLayout.IsVisible = value; }
        }

        public bool IsPlayToggled
        {
            get { return _isPlayToggled; }
            set
            {
                _isPlayToggled = value;
                _playButton.Text = value ? "Pause" : "Play";
                // Turning play off does not cancel the timer here; the next tick sees play off and
                // ends the timer. Turning play off and on again within a second therefore reuses
                // the running timer instead of starting a second one.
                if (value && !_isTimerRunning)
                {
                    _isTimerRunning = true;
                    Device.StartTimer(TimeSpan.FromSeconds(1), OnTimerTick);
                }
            }
        }

        public TimeSpan TotalTime
        {
            get { return _totalTime; }
            set
            {
                _totalTime = value;
                // Keeps the range at least one second wide. A zero total, as before a length is
                // known, gives Maximum 1, while 90.4 seconds gives 90.4.
                _slider.Maximum = Math.Max(value.TotalSeconds, 1);
            }
        }

        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                _elapsedTime = value;
                _slider.Value = value.TotalSeconds;
                // The m format holds only the minutes part, so 75 seconds shows 1:15 but 1 h 2 min
                // 3 s shows 2:03.
                _elapsedLabel.Text = value.ToString(@"m\:ss");
            }
        }

        public TimeSpan RemainingTime
        {
            get { return _remainingTime; }
            set
            {
                _remainingTime = value;
                _remainingLabel.Text = "-" + value.ToString(@"m\:ss");
            }
        }

        private bool OnTimerTick()
        {
            // Re-reads the play state on each tick; returning false here is what ends the
            // Device.StartTimer repeats.
            _isTimerRunning = IsPlayToggled;
            // Counting stops at TotalTime. With a total of 3:00 and 2:59 elapsed, this tick makes
            // 3:00 and -0:00, and later ticks change nothing while play stays on.
            if (_isTimerRunning && !BlockTimerAutoinkrement && IsTimeAvailable && ElapsedTime < TotalTime)
            {
                ElapsedTime += TimeSpan.FromSeconds(1);
                RemainingTime = TotalTime - ElapsedTime;
            }
            return _isTimerRunning;
        }
    }
}
