/*
 * Builds the scanner's overlay on a black grid: a centred tip label, a bottom row with a code
 * entry and an OK button, and a close button at the top right, all in one cell. Each part is shown
 * or hidden by bindings to the view's own bindable properties. Here CanScan only shows or hides
 * the tips, and IsAnalyzing and Formats are only stored. A typed code reaches ScanResultListener
 * through Found, from either the OK button or the keyboard's completion key, tagged as manual
 * input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Bill.UI.Scan;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;

namespace Bill.Controls
{
    /// <summary>
    /// The scanner: the camera's picture (drawn by the platform) with its tips, a close button
    /// when CloseCmd is set, and, when ManualInputEnabled, a field to type the code instead. A code
    /// typed and confirmed goes to ScanResultListener.
    /// </summary>
    public class ScanView : Grid
    {
        public static readonly BindableProperty CanScanProperty = BindableProperty.Create(nameof(CanScan), typeof(bool), typeof(ScanView), true);
        /// <summary>
        /// Two-way, so a bound view model sees the value turn off and on through Dispose and
        /// Repose.
        /// </summary>
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ScanView), true, BindingMode.TwoWay);
        public static readonly BindableProperty FormatsProperty = BindableProperty.Create(nameof(Formats), typeof(List<BarcodeFormat>), typeof(ScanView));
        /// <summary>
        /// Two-way and bound to the entry, so typed digits flow back to the bound view model; Found
        /// reads the code from this property.
        /// </summary>
        public static readonly BindableProperty CodeBarreProperty = BindableProperty.Create(nameof(CodeBarre), typeof(string), typeof(ScanView), null, BindingMode.TwoWay);
        public static readonly BindableProperty ManualInputEnabledProperty = BindableProperty.Create(nameof(ManualInputEnabled), typeof(bool), typeof(ScanView), false);
        /// <summary>
        /// Two-way: true while the entry has focus, false when it loses focus or a code is
        /// accepted.
        /// </summary>
        public static readonly BindableProperty ManualInputInProgressProperty = BindableProperty.Create(nameof(ManualInputInProgress), typeof(bool), typeof(ScanView), false, BindingMode.TwoWay);
        public static readonly BindableProperty TipsProperty = BindableProperty.Create(nameof(Tips), typeof(string), typeof(ScanView));
        public static readonly BindableProperty CloseCmdProperty = BindableProperty.Create(nameof(CloseCmd), typeof(ICommand), typeof(ScanView));
        public static readonly BindableProperty ScanResultListenerProperty = BindableProperty.Create(nameof(ScanResultListener), typeof(IScanListener), typeof(ScanView));

        public bool CanScan { get => (bool)GetValue(CanScanProperty); set => SetValue(CanScanProperty, value); }

        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }

        public List<BarcodeFormat> Formats { get => (List<BarcodeFormat>)GetValue(FormatsProperty); set => SetValue(FormatsProperty, value); }

        public string CodeBarre { get => (string)GetValue(CodeBarreProperty); set => SetValue(CodeBarreProperty, value); }

        public bool ManualInputEnabled { get => (bool)GetValue(ManualInputEnabledProperty); set => SetValue(ManualInputEnabledProperty, value); }

        public bool ManualInputInProgress { get => (bool)GetValue(ManualInputInProgressProperty); set => SetValue(ManualInputInProgressProperty, value); }

        public string Tips { get => (string)GetValue(TipsProperty); set => SetValue(TipsProperty, value); }

        public ICommand CloseCmd { get => (ICommand)GetValue(CloseCmdProperty); set => SetValue(CloseCmdProperty, value); }

        public IScanListener ScanResultListener { get => (IScanListener)GetValue(ScanResultListenerProperty); set => SetValue(ScanResultListenerProperty, value); }

        /// <summary>The camera may be used: granted already, or granted when asked now.</summary>
        public static async Task<bool> CanAccessToScan()
        {
            // The user is asked only when the permission is not already granted; any status other
            // than Granted after the request gives false.
            if (await Permissions.CheckStatusAsync<Permissions.Camera>() == PermissionStatus.Granted)
                return true;
            return await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Granted;
        }

        public ScanView()
        {
            BackgroundColor = Color.Black;
            var tips = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, Margin = 20 };
            tips.SetBinding(Label.TextProperty, new Binding(nameof(Tips), source: this));
            tips.SetBinding(IsVisibleProperty, new Binding(nameof(CanScan), source: this));

            var close = new Button { Text = "X", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
            close.SetBinding(Button.CommandProperty, new Binding(nameof(CloseCmd), source: this));
            // The close button is hidden while no command is bound, through the IsNotNull
            // converter below.
            close.SetBinding(IsVisibleProperty, new Binding(nameof(CloseCmd), source: this, converter: new IsNotNull()));

            var code = new Entry { Keyboard = Xamarin.Forms.Keyboard.Numeric, BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand };
            code.SetBinding(Entry.TextProperty, new Binding(nameof(CodeBarre), source: this));
            code.Focused += (sender, e) => ManualInputInProgress = true;
            code.Unfocused += (sender, e) => ManualInputInProgress = false;
            var validate = new Button { Text = "OK" };
            // The OK button and the keyboard's completion key both submit through the same method.
            validate.Clicked += (sender, e) => Found(CodeBarre, ScanResult.ManualInputType);
            code.Completed += (sender, e) => Found(CodeBarre, ScanResult.ManualInputType);
            var manual = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.End, Padding = 10, Children = { code, validate } };
            manual.SetBinding(IsVisibleProperty, new Binding(nameof(ManualInputEnabled), source: this));

            Children.Add(tips);
            Children.Add(manual);
            Children.Add(close);
        }

        /// <summary>Stops the analysis (IsAnalyzing off) until Repose.</summary>
        public void Dispose() => IsAnalyzing = false;

        /// <summary>Starts the analysis again after Dispose.</summary>
        public void Repose() => IsAnalyzing = true;

        void Found(string value, string format)
        {
            // Blank or whitespace-only input is dropped without calling the listener or clearing
            // ManualInputInProgress.
            if (string.IsNullOrWhiteSpace(value))
                return;
            ManualInputInProgress = false;
            // The value is trimmed, so " 123 " arrives as "123"; if no listener is set, nothing is
            // reported but the flag is still cleared.
            ScanResultListener?.GotScanResult(new ScanResult { BarcodeValue = value.Trim(), BarcodeFormat = format });
        }

        /// <summary>
        /// Used only for one-way visibility bindings; converting back throws.
        /// </summary>
        class IsNotNull : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => value != null;

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new System.NotSupportedException();
        }
    }
}
