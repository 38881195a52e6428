/*
 * A Xamarin.Forms grid that turns a bound list of digits into keys, leaving two fixed cells empty,
 * and passes key presses and erase taps to bindable commands. Assigning Numbers calls
 * NumbersChanged, which calls BuildKeys. BuildKeys checks the list length against the grid's row
 * and column definitions, removes the old keys and adds one key per remaining cell in row-major
 * order. KeySize and KeyEnteredCommand are only read while keys are built, so later changes to
 * them reach the keys only when Numbers is assigned again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.Keyboard
{
    public partial class DynamicKeyboard : Grid
    {
        public static readonly BindableProperty KeySizeProperty =
            BindableProperty.Create(nameof(KeySize), typeof(double), typeof(DynamicKeyboard), 20d, BindingMode.TwoWay);

        /// <summary>
        /// Bindable properties raise propertyChanged only when a different value is assigned, so
        /// changing the same list in place does not rebuild the keys.
        /// </summary>
        public static readonly BindableProperty NumbersProperty =
            BindableProperty.Create(nameof(Numbers), typeof(List<int>), typeof(DynamicKeyboard), default(List<int>), BindingMode.TwoWay, propertyChanged: NumbersChanged);

        public static readonly BindableProperty KeyEnteredCommandProperty =
            BindableProperty.Create(nameof(KeyEnteredCommand), typeof(Command<int>), typeof(DynamicKeyboard), default(Command<int>), BindingMode.TwoWay);

        public static readonly BindableProperty EraseCommandProperty =
            BindableProperty.Create(nameof(EraseCommand), typeof(Command), typeof(DynamicKeyboard), default(Command), BindingMode.TwoWay);

        public static readonly BindableProperty EraseButtonTintColorProperty =
            BindableProperty.Create(nameof(EraseButtonTintColor), typeof(Color), typeof(DynamicKeyboard), Color.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// This default is read from the application's resources when the static field is
        /// initialized, so Application.Current and its ColorLightBlueGrey entry must exist before
        /// the type is first used.
        /// </summary>
        public static readonly BindableProperty EraseButtonPressedTintColorProperty =
            BindableProperty.Create(nameof(EraseButtonPressedTintColor), typeof(Color), typeof(DynamicKeyboard), (Color)Application.Current.Resources["ColorLightBlueGrey"], BindingMode.TwoWay);

        public double KeySize
        {
            get { return (double)GetValue(KeySizeProperty); }
            set { SetValue(KeySizeProperty, value); }
        }


        public List<int> Numbers
        {
            get { return (List<int>)GetValue(NumbersProperty); }
            set { SetValue(NumbersProperty, value); }
        }

        public Command<int> KeyEnteredCommand
        {
            get { return (Command<int>)GetValue(KeyEnteredCommandProperty); }
            set { SetValue(KeyEnteredCommandProperty, value); }
        }

        public Command EraseCommand
        {
            get { return (Command)GetValue(EraseCommandProperty); }
            set { SetValue(EraseCommandProperty, value); }
        }

        public Color EraseButtonTintColor
        {
            get { return (Color)GetValue(EraseButtonTintColorProperty); }
            set { SetValue(EraseButtonTintColorProperty, value); }
        }

        public Color EraseButtonPressedTintColor
        {
            get { return (Color)GetValue(EraseButtonPressedTintColorProperty); }
            set { SetValue(EraseButtonPressedTintColorProperty, value); }
        }

        /// <summary>
        /// BuildKeys depends on the row and column definitions and the erase image that
        /// InitializeComponent sets up.
        /// </summary>
        public DynamicKeyboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any InvalidOperationException from BuildKeys comes out of the code that assigned
        /// Numbers, which can be the setter or a binding.
        /// </summary>
        private static void NumbersChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DynamicKeyboard)bindable;

            control.BuildKeys();
        }

        private void BuildKeys()
        {
            //Cases where the whitespace should be placed
            var whiteSpaces = new List<int[]>
            {
                new[] { 0, 3 },
                new[] { 2, 3 },
            };

            //Get the number of column, Used to configure our loop
            var columnCount = ColumnDefinitions.Count;

            //Get the number of row, Used to configure our loop
            var rowCount = RowDefinitions.Count;

            //Total count of keys
            var keyCount = columnCount * rowCount - whiteSpaces.Count;

            // For example, a grid with 3 columns and 4 rows has 12 cells, minus the 2 blanks,
            // which gives 10 keys, so Numbers must hold exactly ten entries.
            if (Numbers.Count != keyCount)
            {
                throw new InvalidOperationException($"Invalid count of Numbers. It should be {keyCount}");
            }

            //clear any previously existing key
            foreach (var child in Children.OfType<DynamicKeyboardKey>().ToList())
            {
                // Only DynamicKeyboardKey children are removed, so other children such as the
                // erase image stay. The ToList copy lets children be removed without changing the
                // collection that is being looped over.
                Children.Remove(child);
            }

            // Counts only cells that get a key. With 3 columns and 4 rows, the blanks at column 0
            // and column 2 of row 3 are skipped, so Numbers[9] lands at column 1 of row 3.
            var count = 0;

            //Foreach row
            for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                //Foreach column
                for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    //Check if the current rowIndex / columnIndex is contained into "whiteSpaces" list 
                    if (whiteSpaces.Any(whiteSpace => whiteSpace[0] == columnIndex && whiteSpace[1] == rowIndex))
                    {
                        //Do nothing, white space 
                        continue;
                    }
                    //Create a new key based on the rowIndex / columnIndex we're dealing with
                    var key = new DynamicKeyboardKey
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Digit = Numbers[count++],
                        HeightRequest = KeySize,
                        WidthRequest = KeySize,
                        KeyEnteredCommand = KeyEnteredCommand
                    };
                    // The id comes from the digit, so repeated digits in Numbers give repeated
                    // ids.
                    key.AutomationId = $"WalletKeyboard{key.Digit}";

                    Grid.SetRow(key, rowIndex);
                    Grid.SetColumn(key, columnIndex);

                    Children.Add(key);
                }
            }
        }

        public void EraseClicked(object sender, EventArgs e)
        {
            // The fade is posted to the main thread and not awaited, so EraseCommand runs before
            // the highlight image has faded in and back out.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ImageEraseSelected.FadeTo(1);
                await ImageEraseSelected.FadeTo(0);
            });

            EraseCommand.Execute(EventArgs.Empty);
        }
    }
}
