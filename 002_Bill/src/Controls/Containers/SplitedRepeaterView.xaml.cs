/*
 * Lays out one view per ItemsSource entry in a grid of ColumnCount equal star columns, filling
 * each row left to right before the next. InitializeItems rebuilds the whole grid from scratch. It
 * runs from the constructor and again whenever IsVisible or the ItemsSource reference changes;
 * nothing subscribes to changes inside the list. Each built item gets its entry as BindingContext
 * and a tap recognizer that forwards that entry to ItemTappedCommand. When AppearIsAnimated is
 * set, items start transparent and FadeInItemsAsync reveals them one after another.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Bill.Tools.Framework;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class SplitedRepeaterView : Grid
    {
        public Guid guid = Guid.NewGuid();

        /// <summary>
        /// A plain property, not bindable, so setting it triggers no rebuild. It may also be a
        /// DataTemplateSelector, which is then asked for a template per entry.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }

        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(SplitedRepeaterView), null, BindingMode.TwoWay, null, null, null, null, null);
        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static BindableProperty ItemTappedCommandProperty = BindableProperty.Create("ItemTappedCommand", typeof(Command), typeof(SplitedRepeaterView), null, BindingMode.TwoWay, null, null, null, null, null);
        public Command ItemTappedCommand
        {
            get { return (Command)this.GetValue(ItemTappedCommandProperty); }
            set { this.SetValue(ItemTappedCommandProperty, value); }
        }

        public static BindableProperty ColumnCountProperty = BindableProperty.Create("ColumnCount", typeof(int), typeof(SplitedRepeaterView), 2, BindingMode.TwoWay, null, null, null, null, null);
        public int ColumnCount
        {
            get { return (int)this.GetValue(ColumnCountProperty); }
            set { this.SetValue(ColumnCountProperty, value); }
        }

        public static BindableProperty AppearIsAnimatedProperty = BindableProperty.Create("AppearIsAnimated", typeof(bool), typeof(SplitedRepeaterView), false, BindingMode.TwoWay, null, null, null, null, null);
        public bool AppearIsAnimated
        {
            get { return (bool)this.GetValue(AppearIsAnimatedProperty); }
            set { this.SetValue(AppearIsAnimatedProperty, value); }
        }

        /// <summary>
        /// -1, or any value at or below it, means auto-sized rows; anything higher is an absolute
        /// row height.
        /// </summary>
        public static BindableProperty RowHeightProperty = BindableProperty.Create("RowHeight", typeof(double), typeof(SplitedRepeaterView), -1d, BindingMode.TwoWay, null, null, null, null, null);
        public double RowHeight
        {
            get { return (double)this.GetValue(RowHeightProperty); }
            set { this.SetValue(RowHeightProperty, value); }
        }

        public SplitedRepeaterView() : base()
        {
            InitializeItems();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only these two properties rebuild the grid; changing ColumnCount, RowHeight or
            // ItemTemplate alone keeps the current layout until one of them changes.
            if (propertyName == "IsVisible" || propertyName == "ItemsSource")
            {
                InitializeItems();
            }
        }

        protected void InitializeItems()
        {
            // A hidden view is not built; setting IsVisible later comes back through
            // OnPropertyChanged and builds it then.
            if (!IsVisible)
                return;

            // With no children there is nothing to clear, so a null or empty source skips the
            // UI-thread work; once children exist it goes on so that they get removed.
            if (!this.Children.Any())
            {
                if (ItemsSource == null || ItemsSource.Count == 0)
                    return;
            }

            ThreadHelper.InvokeOnUIThread(() =>
            {
                // Layout is deferred until BatchCommit, so adding many children costs one pass;
                // the null branch commits too so the batch is never left open.
                this.BatchBegin();

                this.Children.Clear();

                if (ItemsSource == null)
                {
                    this.BatchCommit();
                    return;
                };

                this.ColumnDefinitions = new ColumnDefinitionCollection();
                // ColumnCount must be at least 1, since the modulo used to place items throws at
                // zero.
                for (int i = 0; i < ColumnCount; i++)
                {
                    ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }

                this.RowDefinitions = new RowDefinitionCollection();
                // Float division rounds the row count up: 5 items in 2 columns gives 2.5, so rows
                // 0, 1 and 2 are created.
                for (int i = 0; i < (float)ItemsSource.Count / (float)ColumnCount; i++)
                {
                    if (RowHeight <= -1)
                        this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    else
                        this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RowHeight, GridUnitType.Absolute) });
                }

                var itemsSelector = ItemTemplate as DataTemplateSelector;
                for (int i = 0; i < ItemsSource.Count; i++)
                {
                    var bindingContext = ItemsSource[i];
                    View item = null;

                    if (itemsSelector == null)
                    {
                        item = (View)ItemTemplate.CreateContent();
                    }
                    else
                    {
                        // The selector is given null as its container argument.
                        item = (View)itemsSelector.SelectTemplate(bindingContext, null).CreateContent();
                    }

                    item.BindingContext = bindingContext;

                    // Starting transparent lets FadeInItemsAsync reveal each item; without
                    // animation items appear at full opacity at once.
                    if (AppearIsAnimated)
                        item.Opacity = 0;

                    item.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(ItemTapped),
                        CommandParameter = item.BindingContext
                    });

                    // Row-major placement: with 2 columns, index 5 lands in column 1, row 2.
                    Grid.SetColumn(item, i % ColumnCount);
                    Grid.SetRow(item, i / ColumnCount);

                    this.Children.Add(item);
                }

                this.BatchCommit();

                // Not awaited, so the rebuild finishes before the fades do.
                if (AppearIsAnimated)
                    FadeInItemsAsync();
            }, false);
        }

        /// <summary>
        /// Fades children in order, each waiting for the one before. With 90 ms up front, 60 ms
        /// pauses and 140 ms fades, child 0 starts at 150 ms and child 1 at about 350 ms.
        /// </summary>
        private async void FadeInItemsAsync()
        {
            await Task.Delay(90);

            for (int i = 0; i < this.Children.Count; i++)
            {
                await Task.Delay(60);

                // Checked again because a rebuild can clear Children during the delays.
                if (i < this.Children.Count)
                    await this.Children[i].FadeTo(1, 140, Easing.CubicInOut);
            }
        }

        /// <summary>
        /// Receives the BindingContext captured when the tap recognizer was made and passes it to
        /// ItemTappedCommand, if one is set.
        /// </summary>
        private void ItemTapped(object obj)
        {
            var parameter = obj;

            ItemTappedCommand?.Execute(parameter);
        }
    }
}
