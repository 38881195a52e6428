/*
 * Fills a stack layout with one child view per item of a bound collection, built from a template
 * or from a selector's choice per item and bound to that item. It rebuilds only when the
 * ItemsSource property itself is assigned, because collection-change notifications are not
 * observed. Each view gets a single-tap recognizer unless the layout is input transparent. Taps
 * run the bound command, or, when none is bound, raise ItemSelected with the source, item and
 * index. An optional ExtraLastItem view is appended after all the items.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Bill.Core;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class BindableStackLayout : StackLayout, IDisposable
    {
        public static readonly BindableProperty ItemsSourceProperty 
              = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableStackLayout), null, BindingMode.OneWay, null, HandleBindingPropertyChangedDelegate);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(BindableStackLayout), null);

        /// <summary>
        /// A template rather than a view, so each render creates a fresh trailing view.
        /// </summary>
        public static readonly BindableProperty ExtraLastItemProperty = BindableProperty.Create(nameof(ExtraLastItem), typeof(DataTemplate), typeof(BindableStackLayout), null);

        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(BindableStackLayout), null);

        public static readonly BindableProperty ItemTappedCommandParameterProperty = BindableProperty.Create(nameof(ItemTappedCommandParameter), typeof(object), typeof(BindableStackLayout), null);

        private bool _isDisposing;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate ExtraLastItem
        {
            get => (DataTemplate)GetValue(ExtraLastItemProperty);
            set => SetValue(ExtraLastItemProperty, value);
        }

        public event EventHandler<ItemTappedEventArgs> ItemSelected;

        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        public object ItemTappedCommandParameter
        {
            get => GetValue(ItemTappedCommandParameterProperty);
            set => SetValue(ItemTappedCommandParameterProperty, value);
        }

        public void Render()
        {
            // Missing template or source leaves the current children untouched.
            if (_isDisposing || ItemTemplate == null || ItemsSource == null)
                return;

            try
            {            
                this.Children.Clear();

                int itemIndex = 0;
                foreach (var item in ItemsSource)
                {
                    // The per-iteration copy gives each tap closure its own index instead of the
                    // shared final counter.
                    var index = itemIndex;
                    // When ItemTappedCommand is bound, ItemSelected is not raised for any item.
                    var command = ItemTappedCommand ?? new Command(obj =>
                    {
                        var eventArgs = new ItemTappedEventArgs(ItemsSource, item, index);

                        ItemSelected?.Invoke(this, eventArgs);
                    });
                    var param = ItemTappedCommandParameter ?? item;

                    var itemTemplate =
                        ItemTemplate is DataTemplateSelector dataTemplateSelector
                            ? dataTemplateSelector.SelectTemplate(item, null)
                            : ItemTemplate;

                    // Non-ViewCell template content throws here, and the catch below logs it,
                    // ending the render part-way.
                    var viewCell = (ViewCell) itemTemplate.CreateContent();

                    viewCell.View.BindingContext = item;
                    viewCell.View.InputTransparent = false;                    

                    // The child was just made hit-testable, so only the layout's own
                    // InputTransparent decides whether taps are wired.
                    if (!InputTransparent)
                    {
                        viewCell.View.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = command,
                            CommandParameter = param,
                            NumberOfTapsRequired = 1
                        });
                    }

                    this.Children.Add(viewCell.View);

                    ++itemIndex;
                }
                
                if (ExtraLastItem != null)
                {
                    // The trailing view gets no binding context and no tap recognizer; because of
                    // the `as` cast, content that is not a ViewCell gives null and the following
                    // line fails into the catch.
                    var viewCell = ExtraLastItem.CreateContent() as ViewCell;

                    this.Children.Add(viewCell.View);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog($"Error on BindableStackLayout : {e}");
            }
        }

        private static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            // Only assigning a new ItemsSource triggers a render; adding to or removing from the
            // same collection does not.
            if (bindable is BindableStackLayout stackLayout)
            {
                stackLayout.Render();
            }
        }

        public void Dispose()
        {
            try
            {            
                this.Children.Clear();
            }
            finally
            {
                // Inside finally, so later Render calls are blocked even if clearing the children
                // throws.
                _isDisposing = true;
            }
        }
    }
}
