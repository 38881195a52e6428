/*
 * Builds a three-column table from the Results array, with a header row followed by one row per
 * result. Row colours alternate between white and the game colour. Setting Results rebuilds the
 * table through ResultChanged. The inner grid is created once and emptied on each rebuild, then
 * wrapped in a fresh rounded frame.
 */
using Bill.Models.Jeux;
using Bill.UI.Jeux.Weko.Styles;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Weko.Parts
{
	public class WekoResultGrid : ContentView
	{
		#region Dependency Property
		/// <summary>
		/// OneWay binding; any new array triggers MakeGrid, and a null or empty array leaves the
		/// previous table in place.
		/// </summary>
		public static readonly BindableProperty ResultsProperty = BindableProperty.Create(nameof(Results), typeof(WekoHistoryDetailResult[]), typeof(WekoResultGrid), default(WekoHistoryDetailResult[]), BindingMode.OneWay, propertyChanged: ResultChanged);
		#endregion

		#region Private variables
		private const int _rowHeight = 45;

		private Color _headerBackgroundColor;
		private Color _headerTextColor;
		private Color _rowColor;
		private Color _rowAlternateColor;

		private Grid _grid;
		#endregion

		#region Dependency Propierties
		public WekoHistoryDetailResult[] Results
		{
			get => (WekoHistoryDetailResult[])GetValue(ResultsProperty);
			set => SetValue(ResultsProperty, value);
		}
		#endregion

		#region Constructor
		public WekoResultGrid()
		{
			// Colours and the inner grid must exist before MakeGrid runs; at construction Results
			// is still null, so MakeGrid returns at once.
			InstantiateProperty();
			MakeGrid();
		}
		
		private void InstantiateProperty()
		{
			_headerBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["TormeliaBackgroundColor"];
			_headerTextColor = (Color)Xamarin.Forms.Application.Current.Resources["TormeliaPrimaryColor"];
			_rowColor = Color.White;
			// Alternate rows use the game colour, so the table stripes white and game colour. The
			// page's WekoStyles is set after its controls are built: the first one may not exist yet.
			_rowAlternateColor = (Color)(WekoStyles.Current ?? new WekoStyles())["WekoColor"];

			_grid = new Grid();
		}
		#endregion

		#region Private static methods
		private static void ResultChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as WekoResultGrid).MakeGrid();
		}

        #endregion

        #region Methods
        public void MakeGrid()
		{
			// Nothing is cleared or replaced for an empty result set, so the content stays as it
			// was.
			if (Results == null || Results.Length == 0)
			{
				return;
			}

			_grid.RowSpacing = 0;
			// The one-unit column gaps let the grid's background colour show through as divider
			// lines between the cells.
			_grid.ColumnSpacing = 1;
			_grid.BackgroundColor = (Color) Xamarin.Forms.Application.Current.Resources["TormeliaBackgroundColor"];
			_grid.Children.Clear();
			_grid.ColumnDefinitions.Clear();

			// Three equal star columns split the width evenly between number, winners and gains.
			_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


			// Row definitions are cleared on each rebuild, so a rebuild with 4 results gives 5
			// rows of 45 units, or 225 units in all.
			_grid.RowDefinitions.Clear();

			// One row is the header for each column
			_grid.RowDefinitions.Add(new RowDefinition { Height = _rowHeight });

			// then a row for each result.
			for (int r = 0; r < Results.Length; r++)
			{
				_grid.RowDefinitions.Add(new RowDefinition { Height = _rowHeight });
			}

			// Add in details
			AddToGrid(Bill.Data.TextResources.Jeux_GrilleResultatWeko_Numero, 0, 0, _headerBackgroundColor, _headerTextColor);
			AddToGrid(Bill.Data.TextResources.Jeux_GrilleResultatWeko_Gagnants, 0, 1, _headerBackgroundColor, _headerTextColor);
			AddToGrid(Bill.Data.TextResources.Jeux_GrilleResultatWeko_Gains, 0, 2, _headerBackgroundColor, _headerTextColor);

			// we want a simple alternate colouring for the grid. Each row alternate through the two pre-defined colours.
			var nextColor = _rowColor;

			for (int rowIndex = 0; rowIndex < Results.Length; rowIndex++)
			{
				AddToGrid(Results[rowIndex].NbNumber.ToString(), rowIndex + 1, 0, nextColor, Color.Black);

				string winnersCount = string.Format(Bill.Data.TextResources.Jeux_GrilleResultatWeko_NombreGagnant, Results[rowIndex].WinnersCount);
				// The suffix is added only for counts above one, so 0 and 1 stay singular.
				if (Results[rowIndex].WinnersCount > 1)
				{
					winnersCount += "s";
				}

				AddToGrid(winnersCount, rowIndex + 1, 1, nextColor, Color.Black);
				AddToGrid(Results[rowIndex].Amount, rowIndex + 1, 2, nextColor, Color.Black);
				
				nextColor = nextColor == _rowColor ? _rowAlternateColor : _rowColor;
			}

			// A new frame wraps the reused grid on each rebuild and replaces Content.
			var frame = new Frame { Padding = 0, HasShadow = false, CornerRadius = 6 };
			frame.Content = _grid;
			Content = frame;
		}

		/// <summary>
		/// Each cell is a padded Grid that carries the background colour and holds a label centred
		/// in both directions. Its row and column are set before it is added to the table.
		/// </summary>
		void AddToGrid(string textToDisplay, int rowNumber, int colNumber, Color backgroundColor, Color textColor)
		{
			var label = new Label
			{
				Text = textToDisplay,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Fill,
				TextColor = textColor,
				FontSize = (double)Xamarin.Forms.Application.Current.Resources["FontSizeCaption"],
			};

			var contentview = new Grid {Padding = new Thickness(6), BackgroundColor = backgroundColor };
			contentview.Children.Add(label);
			Grid.SetRow(contentview, rowNumber);
			Grid.SetColumn(contentview, colNumber);

			_grid.Children.Add(contentview);
		}
		#endregion
	}
}
