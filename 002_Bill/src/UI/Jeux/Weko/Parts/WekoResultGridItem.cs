using Bill.UI.Jeux.Weko.Styles;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Weko.Parts
{
	/// <summary>
	/// One number of a draw result, drawn as the grid's circles are: in the game's colour when it
	/// is a good number (IsWin), in the plain number colour otherwise.
	/// </summary>
	public class WekoResultGridItem : Grid
	{
		private const int ItemSize = 36;

		public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(int), typeof(WekoResultGridItem), default(int),
			propertyChanged: (bindable, oldValue, newValue) => ((WekoResultGridItem)bindable)._label.Text = newValue.ToString());
		public static readonly BindableProperty IsWinProperty = BindableProperty.Create(nameof(IsWin), typeof(bool), typeof(WekoResultGridItem), false,
			propertyChanged: (bindable, oldValue, newValue) => ((WekoResultGridItem)bindable).UpdateColor());

		private readonly BoxView _circle = new BoxView { CornerRadius = ItemSize / 2 };
		private readonly Label _label = new Label
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			FontFamily = "EdouardBeta",
			TextColor = Color.White
		};

		public int Number
		{
			get => (int)GetValue(NumberProperty);
			set => SetValue(NumberProperty, value);
		}

		public bool IsWin
		{
			get => (bool)GetValue(IsWinProperty);
			set => SetValue(IsWinProperty, value);
		}

		public WekoResultGridItem()
		{
			WidthRequest = HeightRequest = ItemSize;
			_label.FontSize = (double)Application.Current.Resources["FontSizeH7"];
			Children.Add(_circle);
			Children.Add(_label);
			UpdateColor();
		}

		private void UpdateColor()
		{
			// The page merges WekoStyles only once its controls are built.
			_circle.BackgroundColor = (Color)(WekoStyles.Current ?? new WekoStyles())[IsWin ? "WekoColor" : "ColorNumberItem"];
		}
	}
}
