/*
 * Image button with a checked state: a click flips IsChecked and then runs CheckedCommand or
 * UncheckedCommand with CommandParameter. Any change to IsChecked, whether from a click or from
 * its two-way binding, swaps Source between CheckedImageSource and the image shown before. When
 * CanBeUnchecked is false, the button acts like one member of a radio group and ignores clicks and
 * touches once checked.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Bill.Controls.Buttons
{
    public class ToggleImageButton : ImageButton
    {
        public static readonly BindableProperty CheckedImageSourceProperty =
           BindableProperty.Create(
              propertyName: "CheckedImageSource",
              returnType: typeof(ImageSource),
              declaringType: typeof(ToggleImageButton),
              defaultValue: null,
              defaultBindingMode: BindingMode.OneWay);

        public ImageSource CheckedImageSource
        {
            get { return (ImageSource)GetValue(CheckedImageSourceProperty); }
            set { SetValue(CheckedImageSourceProperty, value); }
        }

        /// <summary>
        /// Two-way by default, so a click writes back to the bound source; IsCheckedChanged fires
        /// only when the value actually changes, not for the false default.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
          BindableProperty.Create(
              propertyName: "IsChecked",
              returnType: typeof(bool),
              declaringType: typeof(ToggleImageButton),
              defaultValue: false,
              defaultBindingMode: BindingMode.TwoWay,
              propertyChanged: IsCheckedChanged);

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public static readonly BindableProperty CheckedCommandProperty =
          BindableProperty.Create(
              propertyName: "CheckedCommand",
              returnType: typeof(ICommand),
              declaringType: typeof(ToggleImageButton),
              defaultValue: null,
              defaultBindingMode: BindingMode.OneWay);

        public ICommand CheckedCommand
        {
            get { return (ICommand)GetValue(CheckedCommandProperty); }
            set { SetValue(CheckedCommandProperty, value); }
        }

        public static readonly BindableProperty UncheckedCommandProperty =
         BindableProperty.Create(
             propertyName: "UncheckedCommand",
             returnType: typeof(ICommand),
             declaringType: typeof(ToggleImageButton),
             defaultValue: null,
             defaultBindingMode: BindingMode.OneWay);

        public ICommand UncheckedCommand
        {
            get { return (ICommand)GetValue(UncheckedCommandProperty); }
            set { SetValue(UncheckedCommandProperty, value); }
        }

        public static readonly BindableProperty CanBeUncheckedProperty =
         BindableProperty.Create(
             propertyName: "CanBeUnchecked",
             returnType: typeof(bool),
             declaringType: typeof(ToggleImageButton),
             defaultValue: false,
             defaultBindingMode: BindingMode.OneWay);

        public bool CanBeUnchecked
        {
            get { return (bool)GetValue(CanBeUncheckedProperty); }
            set { SetValue(CanBeUncheckedProperty, value); }
        }

        /// <summary>
        /// The image shown while unchecked, captured from Source on the first IsChecked change, so
        /// Source must hold that image before IsChecked first changes.
        /// </summary>
        ImageSource _unselectedImageSource;

        public ToggleImageButton()
        {
            this.BackgroundColor = Color.Transparent;

            this.Clicked += HandleClicked;
        }

        private void HandleClicked(object sender, EventArgs e)
        {
            // A checked button that may not be unchecked ignores the click, and no command runs.
            if (IsChecked && !CanBeUnchecked) { return; }

            // The toggle comes first, so the state and the image swapped by IsCheckedChanged are
            // already updated when the command runs.
            this.IsChecked = !this.IsChecked;
            if (this.IsChecked)
            {
                this.CheckedCommand?.Execute(this.CommandParameter);
            }
            else
            {
                this.UncheckedCommand?.Execute(this.CommandParameter);
            }
        }

        private static void IsCheckedChanged(
          BindableObject bindable,
          object oldValue,
          object newValue)
        {
            ((ToggleImageButton)bindable).UpdateUI();
        }

        private void UpdateUI()
        {
            // Captured only once, because on later changes Source may already hold the checked
            // image.
            if (_unselectedImageSource == null)
            {
                _unselectedImageSource = this.Source;
            }

            // If CheckedImageSource is unset, checking the button shows no image.
            this.Source = IsChecked ? this.CheckedImageSource : _unselectedImageSource;

            if (!CanBeUnchecked)
            {
                // Checked buttons that cannot be unchecked stop receiving touches; unchecking them
                // through the binding makes them respond again.
                this.InputTransparent = this.IsChecked;
            }
        }
    }
}
