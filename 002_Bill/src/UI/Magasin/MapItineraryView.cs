/*
 * Shows a CustomMap over a tappable address label, all built in code. The four bindable properties
 * are the view's inputs. Every inner binding takes the view itself as source, so a host sets or
 * binds these properties and the map's camera, pins, text and tap command follow them. The host's
 * BindingContext does not reach the inner controls.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Bill.Controls.Map;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace Bill.UI.Magasin
{
    /// <summary>
    /// A place's map (centred on BindableCenter, with BindablePins) above its address; tapping the
    /// address runs MapPopupCommand (the itinerary).
    /// </summary>
    public class MapItineraryView : ContentView
    {
        public static readonly BindableProperty BindableCenterProperty = BindableProperty.Create(nameof(BindableCenter), typeof(Position), typeof(MapItineraryView), default(Position));
        public static readonly BindableProperty BindablePinsProperty = BindableProperty.Create(nameof(BindablePins), typeof(ObservableCollection<Pin>), typeof(MapItineraryView), null);
        public static readonly BindableProperty LabelAddressProperty = BindableProperty.Create(nameof(LabelAddress), typeof(string), typeof(MapItineraryView), null);
        public static readonly BindableProperty MapPopupCommandProperty = BindableProperty.Create(nameof(MapPopupCommand), typeof(ICommand), typeof(MapItineraryView), null);

        public Position BindableCenter { get => (Position)GetValue(BindableCenterProperty); set => SetValue(BindableCenterProperty, value); }
        public ObservableCollection<Pin> BindablePins { get => (ObservableCollection<Pin>)GetValue(BindablePinsProperty); set => SetValue(BindablePinsProperty, value); }
        public string LabelAddress { get => (string)GetValue(LabelAddressProperty); set => SetValue(LabelAddressProperty, value); }
        public ICommand MapPopupCommand { get => (ICommand)GetValue(MapPopupCommandProperty); set => SetValue(MapPopupCommandProperty, value); }

        public MapItineraryView()
        {
            var map = new CustomMap { IsLoaded = true };
            // Setting BindableCenter moves the map's camera, and replacing the BindablePins
            // collection replaces the map's pins.
            map.SetBinding(CustomMap.CameraPositionProperty, new Binding(nameof(BindableCenter), source: this));
            map.SetBinding(CustomMap.PinsProperty, new Binding(nameof(BindablePins), source: this));

            var address = new Label
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.White,
                FontSize = (double)Application.Current.Resources["FontSizeBody2"]
            };
            // A null LabelAddress leaves the label empty but still keeps its padding and white
            // band.
            address.SetBinding(Label.TextProperty, new Binding(nameof(LabelAddress), source: this));
            var tap = new TapGestureRecognizer();
            // With no MapPopupCommand set, tapping the address does nothing.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(MapPopupCommand), source: this));
            address.GestureRecognizers.Add(tap);

            // The address row sizes to its text and the map's star row takes the rest, so the
            // address stays visible under the map.
            var grid = new Grid { RowSpacing = 0, RowDefinitions = { new RowDefinition { Height = GridLength.Star }, new RowDefinition { Height = GridLength.Auto } } };
            grid.Children.Add(map);
            // The address goes in column 0, row 1, below the map in row 0.
            grid.Children.Add(address, 0, 1);
            Content = grid;
        }
    }
}
