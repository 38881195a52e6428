/*
 * Shows a selectable grid of numbered circles, from 1 to GridSize, laid out five to a row, and
 * keeps SelectedItems in step with the taps. A change to GridSize fades the grid out and rebuilds
 * it on the main thread. Each WekoGridItem reports its taps back through AddNumber and
 * RemoveNumber. Those methods enforce MaxSelection by switching every child's IsActive flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Weko.Parts
{
	public class WekoGrid : Grid
	{
		#region Dependency Property
		/// <summary>
		/// A change to GridSize, including one made through a binding, triggers a full rebuild
		/// through GridSizeChanged.
		/// </summary>
		public static readonly BindableProperty GridSizeProperty = BindableProperty.Create(nameof(GridSize), typeof(int), typeof(WekoGrid), default(int), BindingMode.TwoWay, propertyChanged: GridSizeChanged);
		public static readonly BindableProperty MaxSelectionProperty = BindableProperty.Create(nameof(MaxSelection), typeof(int), typeof(WekoGrid), 5, BindingMode.TwoWay);
		/// <summary>
		/// The default value creator gives each grid its own empty collection instead of one shared
		/// default instance.
		/// </summary>
		public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(ObservableCollection<int>), typeof(WekoGrid), null, BindingMode.TwoWay, defaultValueCreator: bindable => new ObservableCollection<int>());
		#endregion

		#region Private variables
		private const int ItemSize = 36;
		private const int ColumnCount = 5;
		#endregion

		#region Dependency Propierties
		public int GridSize
		{
			get => (int)GetValue(GridSizeProperty);
			set => SetValue(GridSizeProperty, value);
		}
		public int MaxSelection
		{
			get => (int)GetValue(MaxSelectionProperty);
			set => SetValue(MaxSelectionProperty, value);
		}

		public ObservableCollection<int> SelectedItems
		{
			get => (ObservableCollection<int>)GetValue(SelectedItemsProperty);
			set => SetValue(SelectedItemsProperty, value);
		}
		#endregion

		#region Construtor
		public WekoGrid()
		{
			RowSpacing = 18d;
			ColumnSpacing = 24d;
		}
		#endregion

		#region Private static methods
		private static void GridSizeChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as WekoGrid).GenerateGrid();
		}
		#endregion

		#region Private methods
		private void GenerateGrid()
		{
			// Hides the grid first so that the rebuild can fade it back in; the rebuild waits half
			// a second on a background task.
			Opacity = 0;
			Task.Factory.StartNew(async () =>
			{
				await Task.Delay(500);
				Device.BeginInvokeOnMainThread(() =>
					{
						BatchBegin();
						Children.Clear();
						ColumnDefinitions.Clear();
						RowDefinitions.Clear();

						for (var i = 0; i < ColumnCount; i++)
						{
							ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ItemSize, GridUnitType.Absolute) });
						}

						// A partial last row still gets a row, so a GridSize of 12 gives
						// Ceiling(12 / 5.0) = 3 rows.
						var numberOfRow = (int)Math.Ceiling(GridSize / (double)ColumnCount);
						for (var j = 0; j < numberOfRow; j++)
						{
							RowDefinitions.Add(new RowDefinition { Height = new GridLength(ItemSize, GridUnitType.Absolute) });
						}

						for (var i = 0; i < GridSize; i++)
						{
							// Items are numbered from 1; with 12 items, index 11 holds number 12
							// and sits in column 11 % 5 = 1, row 11 / 5 = 2.
							var gridItem = new WekoGridItem { Number = i + 1 };
							// A corner radius of half the 36-unit cell makes each circle round.
							gridItem.Circle.CornerRadius = ItemSize / 2;
							Children.Add(gridItem, i % ColumnCount, i / ColumnCount);
						}

						// If the cap was already reached before the rebuild, the new children
						// start out deactivated.
						if (SelectedItems.Count >= MaxSelection)
						{
							DeactivateChildren();
						}

						BatchCommit();
						//This part is go together with upper code. When there are changes on GridSize then we fade in/out box
						//and  remove box and create new ones.
						this.FadeTo(1, 1000);
					});
			});
		}
		#endregion

		#region Internal methods
		internal void AddNumber(int number)
		{
			// Adds only below the cap, then deactivates every child as soon as the cap is reached;
			// with MaxSelection 5, the fifth add does both.
			if (SelectedItems.Count < MaxSelection)
			{
				SelectedItems.Add(number);
			}
			if (SelectedItems.Count >= MaxSelection)
			{
				DeactivateChildren();
			}
		}

		internal void RemoveNumber(int number)
		{
			// Checks the count before the removal, so leaving the capped state re-enables every
			// child exactly once.
			if (SelectedItems.Count == MaxSelection)
			{
				ActivateChildren();
			}

			SelectedItems.Remove(number);
		}
		#endregion

		#region Private methods
		private void ActivateChildren()
		{
			foreach (var view in Children)
			{
				var cell = view as WekoGridItem;
				cell.IsActive = true;
			}
		}

		private void DeactivateChildren()
		{
			foreach (var view in Children)
			{
				var cell = view as WekoGridItem;
				cell.IsActive = false;
			}
		}
		#endregion
	}
}
