/*
 * Builds one child view per item of a bound collection inside an absolute layout. It rebuilds the
 * children when the ItemsSource reference changes and, for sources that implement
 * INotifyCollectionChanged, on every collection change. Render clears the children and creates
 * each view from the template, or from a selector's choice for that item, and binds the view to
 * its item. Items implementing IPositionableItem are placed proportionally, and each view gets a
 * single-tap recognizer unless the layout itself is input transparent. The ItemsSource change
 * callback moves the collection-change subscription from the old source to the new one, and
 * Dispose clears the children, blocks later renders and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Bill.Core;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    
    public class BindableAbsoluteLayout : AbsoluteLayout, IDisposable
    {
        /// <summary>
        /// Only this property has a change callback, so changing the template or tap properties
        /// alone does not rebuild the children until the next source change or an explicit Render
        /// call.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty 
              = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableStackLayout), null, BindingMode.OneWay, null, HandleBindingPropertyChangedDelegate);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(BindableStackLayout), null);

        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(BindableStackLayout), null);

        public static readonly BindableProperty ItemTappedCommandParameterProperty = BindableProperty.Create(nameof(ItemTappedCommandParameter), typeof(object), typeof(BindableStackLayout), null);

        /// <summary>
        /// Set by Dispose; after that Render returns at once, so a collection notification already
        /// queued to the main thread has no effect.
        /// </summary>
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
            // With no template or no source the existing children are left as they are rather than
            // cleared.
            if (_isDisposing || ItemTemplate == null || ItemsSource == null)
                return;

            try
            {            
                this.Children.Clear();

                int itemIndex = 0;
                foreach (var item in ItemsSource)
                {
                    // itemIndex is declared outside the loop, so a closure capturing it would see
                    // the final count: with three items a tap on the first would report 3, while
                    // this per-iteration copy reports 0.
                    var index = itemIndex;
                    // A bound ItemTappedCommand is shared by all items, and ItemSelected is then
                    // never raised; the fallback command is created per item so it can carry that
                    // item and index.
                    var command = ItemTappedCommand ?? new Command(obj =>
                    {
                        // ItemsSource is read at tap time, so the event carries the source current
                        // at the moment of the tap.
                        var eventArgs = new ItemTappedEventArgs(ItemsSource, item, index);

                        ItemSelected?.Invoke(this, eventArgs);
                    });
                    // With no explicit parameter, the tapped item itself is passed to the command.
                    var param = ItemTappedCommandParameter ?? item;

                    var itemTemplate =
                        ItemTemplate is DataTemplateSelector dataTemplateSelector
                            ? dataTemplateSelector.SelectTemplate(item, null)
                            : ItemTemplate;

                    // The template must produce a ViewCell; any other content throws an
                    // InvalidCastException, which the catch below logs, leaving only the views
                    // added so far.
                    var viewCell = (ViewCell) itemTemplate.CreateContent();

                    viewCell.View.BindingContext = item;
                    viewCell.View.InputTransparent = false;

                    if(item is IPositionableItem positionableItem)
                    {                        
                        AbsoluteLayout.SetLayoutBounds(viewCell.View, new Rectangle(positionableItem.X, positionableItem.Y, positionableItem.Width, positionableItem.Height));
                        
                        // The layout offset is added on top of the item's own translation, for
                        // example TranslationX 10, X 0.5 and Width 40 give 10 + 20 = 30.
                        viewCell.View.TranslationX = positionableItem.TranslationX + positionableItem.X * positionableItem.Width;
                        viewCell.View.TranslationY = positionableItem.TranslationY + positionableItem.Y * positionableItem.Height;

                        // Only the position is proportional; width and height from the bounds stay
                        // absolute units.
                        AbsoluteLayout.SetLayoutFlags(viewCell.View, AbsoluteLayoutFlags.PositionProportional);
                    }

                    // This tests the layout's own InputTransparent, not the child's, which was
                    // just forced to false.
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
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failed render leaves a partial list of
                // children.
                Logger.WriteLog($"Error on BindableAbsoluteLayout : {e}");
            }
        }

        private static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var stackLayout = bindable as BindableAbsoluteLayout;
            // The old collection is unsubscribed before rendering so that it can no longer trigger
            // renders for this layout.
            if (stackLayout != null && oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= stackLayout.OnItemsSourceCollectionChanged;
            stackLayout?.Render();

            // A source that does not raise collection changes is rendered only once per
            // assignment.
            if (!(stackLayout?.ItemsSource is INotifyCollectionChanged observableCollection))
                return;
            
            observableCollection.CollectionChanged += stackLayout.OnItemsSourceCollectionChanged;
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Notifications may arrive off the UI thread, so the rebuild is posted to the main
            // thread, and any change, however small, rebuilds every child.
            Device.BeginInvokeOnMainThread(() => Render());
        }

        public void Dispose()
        {
            try
            {            
                this.Children.Clear();
            }
            finally
            {
                // Inside finally, so rendering is blocked and the subscription removed even if
                // clearing the children throws.
                _isDisposing = true;
                if (ItemsSource is INotifyCollectionChanged observableCollection)
                    observableCollection.CollectionChanged -= OnItemsSourceCollectionChanged;
            }
        }
    }
}
