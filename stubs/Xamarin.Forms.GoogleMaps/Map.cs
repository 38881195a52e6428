// Stand-in for Xamarin.Forms.GoogleMaps' Map: a Forms view holding its pins, each shown as its label, whose tap raises PinClicked; no tiles are drawn.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid,
        None
    }

    public class Map : ContentView
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }
        public bool MyLocationEnabled { get => (bool)GetValue(MyLocationEnabledProperty); set => SetValue(MyLocationEnabledProperty, value); }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public Map()
        {
            Pins.CollectionChanged += (sender, e) => ShowPins();
        }

        // The pins as the map draws them: each its label, tappable.
        void ShowPins()
        {
            var pins = new StackLayout();
            foreach (var pin in Pins)
            {
                var label = new Label { Text = pin.Label };
                label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => PinClicked?.Invoke(this, new PinClickedEventArgs(pin))) });
                pins.Children.Add(label);
            }
            Content = pins;
        }

        /// <summary>
        /// This stub does nothing with the update, whereas the public Map moves its view to the
        /// update's position and zoom.
        /// </summary>
        public void MoveCamera(CameraUpdate cameraUpdate)
        {
        }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }
        /// <summary>
        /// Nothing reads Handled in this stub, whereas in the public Map leaving it false lets the
        /// map go on to its default tap handling.
        /// </summary>
        public bool Handled { get; set; }
    }

    public enum PinType
    {
        Generic,
        Place
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
        public BitmapDescriptor Icon { get; set; }
        public object Tag { get; set; }
    }

    public class BitmapDescriptor
    {
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor();
    }
}
