// Stand-in for the Android views' measuring: sizes a native view would report, estimated from text length and Android's default sizes.
using System;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    internal static class NativeSize
    {
        const double TouchTarget = 48;

        public static SizeRequest Measure(VisualElement view, double widthConstraint, double heightConstraint)
        {
            switch (view)
            {
                case Label label:
                    return Text(TextRenderer.LabelText(label), label.FontSize, label.MaxLines, widthConstraint, 0, 0);
                case Button button:
                    return Text(button.Text, button.FontSize, 1, widthConstraint, 32, TouchTarget);
                case Entry _:
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                case SearchBar _:
                    return Fill(widthConstraint, 200, TouchTarget);
                case Editor _:
                    return Fill(widthConstraint, 200, 80);
                case Switch _:
                    return new SizeRequest(new Size(52, TouchTarget));
                case CheckBox _:
                case ImageButton _:
                case ActivityIndicator _:
                    return new SizeRequest(new Size(TouchTarget, TouchTarget));
                case Image image:
                    // An image with a source always measures 24 by 24 here, whatever its picture,
                    // while the Android renderer measures the loaded bitmap.
                    return image.Source == null ? new SizeRequest(Size.Zero) : new SizeRequest(new Size(24, 24));
                case ProgressBar _:
                    return Fill(widthConstraint, 200, 4);
                case Slider _:
                case Stepper _:
                    return Fill(widthConstraint, 200, TouchTarget);
                case WebView _:
                case ItemsView _:
                case ListView _:
                case TableView _:
                    return new SizeRequest(new Size(Finite(widthConstraint, AndroidDeviceInfo.Width), Finite(heightConstraint, AndroidDeviceInfo.Height)));
                default:
                    return new SizeRequest(Size.Zero);
            }
        }

        static double Finite(double constraint, double fallback) => double.IsInfinity(constraint) || double.IsNaN(constraint) ? fallback : constraint;

        static SizeRequest Fill(double widthConstraint, double width, double height) => new SizeRequest(new Size(Math.Min(Finite(widthConstraint, width), width), height), new Size(40, height));

        static SizeRequest Text(string text, double fontSize, int maxLines, double widthConstraint, double padding, double minHeight)
        {
            if (fontSize <= 0)
                fontSize = 14;
            double charWidth = fontSize * 0.55;
            double lineHeight = fontSize * 1.25;
            string[] paragraphs = (text ?? "").Split('\n');
            double longest = paragraphs.Max(p => p.Length) * charWidth;
            double available = Math.Max(charWidth, Finite(widthConstraint, double.MaxValue) - padding);
            int lines = paragraphs.Sum(p => Math.Max(1, (int)Math.Ceiling(p.Length * charWidth / available)));
            if (maxLines > 0)
                lines = Math.Min(lines, maxLines);
            double width = Math.Min(longest, available) + padding;
            double height = Math.Max(minHeight, string.IsNullOrEmpty(text) && padding == 0 ? 0 : lines * lineHeight);
            return new SizeRequest(new Size(Math.Ceiling(width), Math.Ceiling(height)), new Size(Math.Min(width, charWidth * 4 + padding), height));
        }
    }
}
