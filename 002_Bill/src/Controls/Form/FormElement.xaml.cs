/*
 * Base for labelled form fields. A derived control passes one input view to SetMainControl, which
 * adds it to the layout and makes this element its binding context, so the view binds to Title and
 * the other properties here. Focus-loss handlers and the automation id are forwarded to that view.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Form
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormElement
    {
        public static readonly BindableProperty FieldAutomationIdProperty = BindableProperty.Create(nameof(FieldAutomationId), typeof(string), typeof(FormElement), null, BindingMode.OneWay, null, EntryAutomationIdChanged);
        private View _mainControl;

        private string _title;

        /// <summary>
        /// Subscriptions go straight to the current main view. A handler added while no view is set
        /// is dropped, and handlers stay on a view that is later replaced.
        /// </summary>
        public event EventHandler<FocusEventArgs> Unfocused
        {
            add
            {
                if (_mainControl != null)
                {
                    _mainControl.Unfocused += value;
                }
            }
            remove
            {
                if (_mainControl != null)
                {
                    _mainControl.Unfocused -= value;
                }
            }
        }


        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }


        public string FieldAutomationId
        {
            get => (string)GetValue(FieldAutomationIdProperty);
            set => SetValue(FieldAutomationIdProperty, value);
        }

        /// <summary>
        /// Runs on each FieldAutomationId change and copies the value only to a main view that
        /// already exists.
        /// </summary>
        private static void EntryAutomationIdChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var fe = (FormElement)bindable;
            if (fe._mainControl != null)
            {
                fe._mainControl.AutomationId = fe.FieldAutomationId;
            }
        }

        /// <summary>
        /// Needs a non-null view, since its BindingContext is set at once.
        /// </summary>
        protected void SetMainControl(View mainControl)
        {
            _mainControl = mainControl;
            _mainControl.BindingContext = this;
            Children.Add(_mainControl);
        }

        protected Label LabelDescription => LabelDescriptionControl;

        public FormElement()
        {
            InitializeComponent();
        }
    }
}
