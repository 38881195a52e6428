/*
 * An expandable Grid section. The header view and the body are placed into the XAML containers
 * HeaderContainer and Content, and OpenCloseCommand animates the body open or closed while
 * rotating the chevron. The body height is captured from the first Height change of Content, after
 * which Content is hidden. That captured height is the animation target. ExpandedPad and Chevron
 * must be set before the command runs, and touch input is blocked until the 250 ms animation
 * finishes.
 */
using Microsoft.AppCenter.Crashes;
using Bill.Controls.Images;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Containers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandLayout : Grid
    {
        public ExpandLayout()
        {
            InitializeComponent();
        }

        #region Collapsible control click
        /// <summary>
        /// Each read creates a new Command, and each one calls OpenClose.
        /// </summary>
        public Command OpenCloseCommand
        {
            get { return new Command(() =>
            {
                OpenClose();
            }); }
        }
        
        #endregion

        #region SeparatorColor
        /// <summary>
        /// The default color is read from application resources when the type initializes, so that
        /// resource key must be present by then.
        /// </summary>
        public static readonly BindableProperty SeparatorColorProperty =
            BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ExpandLayout), (Color)Application.Current.Resources["TormeliaBackgroundColor"], BindingMode.TwoWay, propertyChanged: SeparatorColorPropertyChanged);
        
        /// <summary>
        /// Writes the new value back through the CLR setter, which calls SetValue again and raises
        /// a SeparatorColor notification.
        /// </summary>
        private static void SeparatorColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExpandLayout) bindable).SeparatorColor = (Color)newValue;
        }
        
        public Color SeparatorColor
        {
            get => (Color)GetValue(SeparatorColorProperty);
            set
            {
                SetValue(SeparatorColorProperty, value);
                OnPropertyChanged(nameof(SeparatorColor));
            }
        }
        #endregion
        
        #region ExpandedPad
        /// <summary>
        /// Stays 0 until Content reports a height, so a toggle before that point animates from 0 to
        /// 0.
        /// </summary>
        private double expandedPadHeight = 0;
        private View _expandedPad;
        public View ExpandedPad
        {
            get => _expandedPad;
            set
            {
                if (_expandedPad != value)
                {
                    _expandedPad = value;
                    UpdateContent();
                }
            }
        }
        
        private View _headerPad;
        public View HeaderPad
        {
            get => _headerPad;
            set
            {
                if (_headerPad != value)
                {
                    _headerPad = value;
                    UpdateHeader();
                }
            }
        }

        private View _chevron;
        public View Chevron
        {
            get => _chevron;
            set => _chevron = value;
        }

        /// <summary>
        /// Resets the stored height and subscribes again so the next Content height is captured.
        /// Removing the handler first prevents a double subscription.
        /// </summary>
        private void UpdateHeader()
        {
            expandedPadHeight = 0;
            HeaderContainer.Children.Clear();
            HeaderContainer.Children.Add(HeaderPad);
            
            Content.PropertyChanged -= Content_PropertyChanged;
            Content.PropertyChanged += Content_PropertyChanged;
        }
        
        /// <summary>
        /// Same recapture as UpdateHeader, but it replaces the body inside Content.
        /// </summary>
        private void UpdateContent()
        {
            expandedPadHeight = 0;
            Content.Children.Clear();
            Content.Children.Add(ExpandedPad);
            
            Content.PropertyChanged -= Content_PropertyChanged;
            Content.PropertyChanged += Content_PropertyChanged;
        }
        #endregion

        #region ControlIsExpended
        /// <summary>
        /// Flips only in the animation's finished callback, so it describes the state before the
        /// current animation.
        /// </summary>
        private bool _controlIsExpended;
        public bool ControlIsExpended
        {
            get => _controlIsExpended;
            set
            {
                if (_controlIsExpended != value)
                {
                    _controlIsExpended = value;
                    OnPropertyChanged(nameof(ControlIsExpended));
                }
            }
        }
        #endregion
        
        private void Content_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler removes itself after the first Height change, so heights seen later
            // during animations never overwrite the captured value.
            if (e.PropertyName == nameof(Height))
            {
                expandedPadHeight = Content.Height;
                Content.IsVisible = false;
                Content.PropertyChanged -= Content_PropertyChanged;
            }
        }
        
        private void OpenClose()
        {
            
            // Disable touch
            this.InputTransparent = true;
            double angle;
            double start;
            double end;

            // Opening makes the body visible first, then grows it from 0. Closing shrinks it to 0
            // and hides it in the finished callback.
            if (!ControlIsExpended)
            {
                angle = 0;
                start = 0;
                end = expandedPadHeight;
                
                Content.IsVisible = true;
                Separator.IsVisible = true;
                
            }
            else
            {
                angle = 180;
                start = expandedPadHeight;
                end = 0;
                
            }
            
            ExpandedPad.HeightRequest = start;
            // The rotation is not awaited, so it runs alongside the height animation: 0 degrees
            // when opening, 180 when closing.
            Chevron.RotateTo(angle);

            Animation animation = new Animation();
            animation.Add(0, 1, new Animation(heightRequest =>
            {
                ExpandedPad.HeightRequest = heightRequest;
            },start,end,Easing.SinInOut));
            
            // Runs about every 16 ms for 250 ms. The callback below restores touch input and
            // records the new state.
            animation.Commit(this, "animationExpand", 16, 250, null, (ev , s) =>
                {
                    
                    ControlIsExpended = !ControlIsExpended;
                    
                    if(!ControlIsExpended)
                    {
                        Content.IsVisible = false;
                        Separator.IsVisible = false;
                    }
                    else
                    {
                        // Setting -1 removes the fixed height, so the opened body can size itself
                        // to its content again.
                        ExpandedPad.HeightRequest = -1;
                    }
                    // Enable touch
                    this.InputTransparent = false;
                
                });
        }
    }
}
