/*
 * Provides a round keypad key that reports its digit through a bound command. Changing
 * WidthRequest sets the corner radius of both background boxes. A tap flashes the selected
 * background and passes Digit to KeyEnteredCommand.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Keyboard
{
	public partial class DynamicKeyboardKey : Grid
    {
        public static readonly BindableProperty KeyEnteredCommandProperty =
            BindableProperty.Create(nameof(KeyEnteredCommand), typeof(Command<int>), typeof(DynamicKeyboardKey), null);

        public Command<int> KeyEnteredCommand
        {
            get => (Command<int>)GetValue(KeyEnteredCommandProperty);
            set => SetValue(KeyEnteredCommandProperty, value);
        }

        public static readonly BindableProperty DigitProperty =
            BindableProperty.Create(nameof(Digit), typeof(int), typeof(DynamicKeyboardKey), 0);

        public int Digit
        {
            get => (int)GetValue(DigitProperty);
            set => SetValue(DigitProperty, value);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The radius follows the requested width: a key 60 wide gets 30 on other platforms and
            // 120 on Android.
            if (propertyName == WidthRequestProperty.PropertyName)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    BoxViewBackgroundSelected.CornerRadius =
                        BoxViewBackground.CornerRadius = WidthRequest * 2;
                }
                else {
                    BoxViewBackgroundSelected.CornerRadius =
                    BoxViewBackground.CornerRadius = WidthRequest / 2;
                }
            }
        }

        void KeyTapped(object sender, EventArgs e)
        {
            // The fade in and out, 250 ms each, is queued on the main thread and not awaited, so
            // the command runs at once.
            Device.BeginInvokeOnMainThread(async () => {
				
                await BoxViewBackgroundSelected.FadeTo(1, 250);
                await BoxViewBackgroundSelected.FadeTo(0, 250);
            });

            KeyEnteredCommand.Execute(Digit);
        }

        public DynamicKeyboardKey()
        {
            // Builds the XAML tree, including the two background boxes used for the corner radius
            // and the tap flash.
            InitializeComponent();
        }
    }
}
