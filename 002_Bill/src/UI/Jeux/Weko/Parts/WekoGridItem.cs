/*
 * Renders one numbered circle that toggles its own selection on tap and reports the change to its
 * parent WekoGrid. Its colour and IsEnabled state come from IsSelected and IsActive.
 */
using Bill.UI.Jeux.Weko.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Weko.Parts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WekoGridItem : Grid
	{
		#region Public Variables
		public bool IsSelected { get; set; }
		/// <summary>
		/// The setter repaints the item straight away, which is how WekoGrid greys items out or
		/// restores them.
		/// </summary>
		public bool IsActive
		{
			get => _isActive;
			set
			{
				_isActive = value;
				UpdateViewState();
			}
		}
		public Command TapCommand { get; set; }
		public int Number
		{
			get => int.Parse(Label.Text);
			set
			{
				Label.Text = value.ToString();
				// Makes the item its own binding context, so bindings in its markup resolve
				// against these members, such as TapCommand.
				BindingContext = this;
				UpdateViewState();
			}
		}
		#endregion

		#region Private variables
		private bool _isActive = true;
		#endregion

		#region Constructor
		public WekoGridItem()
		{
			InitializeComponent();
			TapCommand = new Command(ItemTapped);
		}
		#endregion

		#region Private methods
		private void ItemTapped()
		{
			// A deactivated item that is not selected is disabled, so its taps are ignored here.
			if (!IsEnabled)
			{
				return;
			}
			IsSelected = !IsSelected;
			if (IsSelected)
			{
				(Parent as WekoGrid).AddNumber(Number);
			}
			else
			{
				(Parent as WekoGrid).RemoveNumber(Number);
			}

			UpdateViewState();
		}

		private void UpdateViewState()
		{
			if (IsSelected)
			{
				Circle.BackgroundColor = (Color)WekoStyles.Current["WekoColor"];
			}
			else
			{
				Circle.BackgroundColor = IsActive ? (Color)WekoStyles.Current["ColorNumberItem"] : (Color)WekoStyles.Current["ColorNumberDisabled"];
			}

			// Selected items stay enabled while the others are deactivated, so they can still be
			// tapped to deselect them.
			IsEnabled = (IsActive || IsSelected);
		}
		#endregion
	}
}
