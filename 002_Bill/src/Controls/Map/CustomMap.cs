/*
 * Wraps the Google Maps control with three bindable properties. The map starts hidden, and
 * IsLoaded only switches its visibility. Each new CameraPosition moves the camera to that point at
 * a fixed street zoom of 15. Pins hides the base map's pin list: the bound ObservableCollection is
 * watched, and on each change the base list is cleared and refilled from it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace Bill.Controls.Map
{
    /// <summary>
    /// The store map: shown once the store is loaded (IsLoaded), centred on CameraPosition, with
    /// the pins of the bound collection.
    /// </summary>
    public class CustomMap : Xamarin.Forms.GoogleMaps.Map
    {
        const double StreetZoom = 15;

        public static readonly BindableProperty IsLoadedProperty = BindableProperty.Create(nameof(IsLoaded), typeof(bool), typeof(CustomMap), false,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomMap)bindable).IsVisible = (bool)newValue);
        /// <summary>
        /// Setting a value equal to the current one raises no callback, so setting the same
        /// position again does not re-centre the map after the user has panned it.
        /// </summary>
        public static readonly BindableProperty CameraPositionProperty = BindableProperty.Create(nameof(CameraPosition), typeof(Position), typeof(CustomMap), default(Position),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomMap)bindable).MoveCamera(CameraUpdateFactory.NewPositionZoom((Position)newValue, StreetZoom)));
        public static readonly BindableProperty PinsProperty = BindableProperty.Create(nameof(Pins), typeof(ObservableCollection<Pin>), typeof(CustomMap), null,
            propertyChanged: PinsChanged);

        public bool IsLoaded { get => (bool)GetValue(IsLoadedProperty); set => SetValue(IsLoadedProperty, value); }

        public Position CameraPosition { get => (Position)GetValue(CameraPositionProperty); set => SetValue(CameraPositionProperty, value); }

        public new ObservableCollection<Pin> Pins { get => (ObservableCollection<Pin>)GetValue(PinsProperty); set => SetValue(PinsProperty, value); }

        public CustomMap()
        {
            IsVisible = false;
        }

        static void PinsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var map = (CustomMap)bindable;
            // Unhooking the old collection stops it from refilling this map after it has been
            // replaced.
            if (oldValue is ObservableCollection<Pin> oldPins)
                oldPins.CollectionChanged -= map.CopyPins;
            if (newValue is ObservableCollection<Pin> newPins)
                newPins.CollectionChanged += map.CopyPins;
            // Copies once straight away so that pins already in the new collection appear; a null
            // collection empties the map.
            map.CopyPins(null, null);
        }

        void CopyPins(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change, even a single added pin, rebuilds the whole list, so the cost of each
            // change grows with the number of pins.
            base.Pins.Clear();
            foreach (var pin in Pins ?? (IEnumerable<Pin>)new Pin[0])
                base.Pins.Add(pin);
        }
    }
}
