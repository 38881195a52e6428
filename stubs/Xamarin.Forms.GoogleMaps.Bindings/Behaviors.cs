// Stand-in for Xamarin.Forms.GoogleMaps.Bindings: behaviours that bind a Map's pins, pin taps and camera moves to a view model.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Xamarin.Forms.GoogleMaps.Bindings
{
    /// <summary>Behaviours take the map's binding context, so their bindings reach the view model.</summary>
    public abstract class MapBehavior : Behavior<Map>
    {
        protected Map AssociatedObject { get; private set; }

        protected override void OnAttachedTo(Map bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnMapBindingContextChanged;
        }

        protected override void OnDetachingFrom(Map bindable)
        {
            bindable.BindingContextChanged -= OnMapBindingContextChanged;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        void OnMapBindingContextChanged(object sender, EventArgs e) => BindingContext = AssociatedObject.BindingContext;
    }

    /// <summary>The map shows the pins of Value, following its changes.</summary>
    public class BindingPinsBehavior : MapBehavior
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(ObservableCollection<Pin>), typeof(BindingPinsBehavior), null,
            propertyChanged: (b, o, n) => ((BindingPinsBehavior)b).OnValueChanged((ObservableCollection<Pin>)o, (ObservableCollection<Pin>)n));

        public ObservableCollection<Pin> Value { get => (ObservableCollection<Pin>)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        protected override void OnAttachedTo(Map bindable)
        {
            base.OnAttachedTo(bindable);
            CopyPins();
        }

        void OnValueChanged(ObservableCollection<Pin> oldPins, ObservableCollection<Pin> newPins)
        {
            if (oldPins != null)
                oldPins.CollectionChanged -= OnPinsChanged;
            if (newPins != null)
                newPins.CollectionChanged += OnPinsChanged;
            CopyPins();
        }

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e) => CopyPins();

        void CopyPins()
        {
            if (AssociatedObject == null)
                return;
            AssociatedObject.Pins.Clear();
            foreach (var pin in Value ?? new ObservableCollection<Pin>())
                AssociatedObject.Pins.Add(pin);
        }
    }

    /// <summary>A pin tap runs Command with the tap's PinClickedEventArgs.</summary>
    public class PinClickedToCommandBehavior : MapBehavior
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PinClickedToCommandBehavior), null);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        protected override void OnAttachedTo(Map bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PinClicked += OnPinClicked;
        }

        protected override void OnDetachingFrom(Map bindable)
        {
            bindable.PinClicked -= OnPinClicked;
            base.OnDetachingFrom(bindable);
        }

        void OnPinClicked(object sender, PinClickedEventArgs e)
        {
            if (Command?.CanExecute(e) == true)
                Command.Execute(e);
        }
    }

    /// <summary>The view model asks for camera moves through a MoveCameraRequest.</summary>
    public class MoveCameraBehavior : MapBehavior
    {
        public static readonly BindableProperty RequestProperty = BindableProperty.Create(nameof(Request), typeof(MoveCameraRequest), typeof(MoveCameraBehavior), null,
            propertyChanged: (b, o, n) => ((MoveCameraBehavior)b).OnRequestChanged((MoveCameraRequest)o, (MoveCameraRequest)n));

        public MoveCameraRequest Request { get => (MoveCameraRequest)GetValue(RequestProperty); set => SetValue(RequestProperty, value); }

        void OnRequestChanged(MoveCameraRequest oldRequest, MoveCameraRequest newRequest)
        {
            if (oldRequest != null)
                oldRequest.MoveCameraRequested -= OnMoveCameraRequested;
            if (newRequest != null)
                newRequest.MoveCameraRequested += OnMoveCameraRequested;
        }

        void OnMoveCameraRequested(object sender, CameraUpdate cameraUpdate) => AssociatedObject?.MoveCamera(cameraUpdate);
    }

    public sealed class MoveCameraRequest
    {
        internal event EventHandler<CameraUpdate> MoveCameraRequested;

        public void MoveCamera(CameraUpdate cameraUpdate) => MoveCameraRequested?.Invoke(this, cameraUpdate);
    }
}
