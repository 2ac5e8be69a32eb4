/*
 * Extends the Xamarin.Forms slider so a drag reports itself. While the thumb is held, a read-only
 * bindable flag is true. The slider's value at the start and at the end of each drag is passed to
 * two optional bindable commands.
 */
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public class ExtendedSlider : Slider
    {
        /// <summary>
        /// Only code holding this key can write the flag. OneWayToSource pushes each change out to
        /// a bound source property instead of reading one in.
        /// </summary>
        public static readonly BindablePropertyKey TouchedPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Touched), typeof(bool), typeof(ExtendedSlider), false, BindingMode.OneWayToSource);

        public static readonly BindableProperty TouchedProperty = TouchedPropertyKey.BindableProperty;

        public static readonly BindableProperty SwipeBeginCommandProperty =
            BindableProperty.Create("SwipeBeginCommand", typeof(Command<double>), typeof(ExtendedSlider));

        public static readonly BindableProperty SwipeEndCommandProperty =
            BindableProperty.Create("SwipeEndCommand", typeof(Command<double>), typeof(ExtendedSlider));

        public ExtendedSlider()
        {
            // The flag is raised before the begin command runs, so a command that reads Touched
            // sees true. The end handler clears it before its command for the same reason.
            DragStarted += (sender, e) =>
            {
                Touched = true;
                SwipeBeginCommand?.Execute(Value);
            };
            DragCompleted += (sender, e) =>
            {
                Touched = false;
                SwipeEndCommand?.Execute(Value);
            };
        }

        public bool Touched
        {
            get { return (bool)GetValue(TouchedProperty); }
            private set { SetValue(TouchedPropertyKey, value); }
        }
        /// <summary>
        /// This is the public route to the private setter. It writes through the key, so bindings
        /// see the change just as they would after a drag.
        /// </summary>
        public void SetTouched(bool val)
        {
            Touched = val;
        }

        public Command<double> SwipeBeginCommand
        {
            get { return (Command<double>)GetValue(SwipeBeginCommandProperty); }
            set { SetValue(SwipeBeginCommandProperty, value); }
        }

        public Command<double> SwipeEndCommand
        {
            get { return (Command<double>)GetValue(SwipeEndCommandProperty); }
            set { SetValue(SwipeEndCommandProperty, value); }
        }
    }
}
