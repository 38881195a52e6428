/*
 * Shows short-lived status banners sent through the MvvmLight messenger, and only the banner on
 * the most recently shown page reacts. On its first property changes, each instance looks for its
 * containing TabContentView or PageExtended. It then hooks that page's Appearing and Disappearing
 * events and adds itself to a static insertion-ordered dictionary keyed by the page. Appearing
 * re-adds the entry and subscribes to DisplayStatusMessage, while Disappearing removes the entry
 * and unsubscribes. Every subscribed banner receives each message, but only the dictionary's last
 * entry shows it by fading in, holding and fading out.
 */
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.Tools.UI;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationStatusView : Grid
    {
        /// <summary>
        /// Seconds the banner stays fully visible between the fade-in and the fade-out.
        /// </summary>
        private const int MessageDisplayDelaySeconds = 3;

        /// <summary>
        /// Shared by all instances. Insertion order makes the last entry the banner of the page
        /// that registered most recently.
        /// </summary>
        private static OrderedDictionary _applicationStatusViewDictionnary = new OrderedDictionary();

        private string _message;
        /// <summary>
        /// Stays null until a containing page is found. It serves as the dictionary key and as the
        /// sign that the events are already hooked.
        /// </summary>
        private VisualElement _containingPage;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged();
                }
            }
        }

        public ApplicationStatusView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs for every property change of this element, not only Message, so the page lookup is
        /// retried until it succeeds. After that, the method only forwards to the base.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (_containingPage != null) // We need the containing View to be registered
            {
                return;
            }

            // A TabContentView is looked for first, so a banner inside one follows the tab's
            // visibility rather than that of any enclosing page.
            TabContentView tabContentView = this.GetContainingView<TabContentView>();

            if (tabContentView != null)
            {
                tabContentView.Appearing += OnPageAppearing;
                tabContentView.Disappearing += OnPageDisAppearing;
                _containingPage = tabContentView;
                RegisterInstance();
                return;
            }

            PageExtended pageExtended = this.GetContainingView<PageExtended>();

            if (pageExtended != null)
            {
                pageExtended.Appearing += OnPageAppearing;
                pageExtended.Disappearing += OnPageDisAppearing;
                _containingPage = pageExtended;
                RegisterInstance();
                return;
            }
        }

        private void OnPageAppearing(object sender, EventArgs e)
        {
            RegisterInstance();
        }

        private void OnPageDisAppearing(object sender, EventArgs e)
        {
            TabContentView tabContentView = sender as TabContentView;

            if (tabContentView != null)
            {
                // Both handlers stay attached: Appearing re-registers the banner when the page
                // shows again, and each later Disappearing unregisters it again.
                UnregisterInstance();
                return;
            }

            PageExtended pageExtended = sender as PageExtended;

            if (pageExtended != null)
            {
                UnregisterInstance();
                return;
            }
        }

        private void RegisterInstance()
        {
            // Registration happens here and again on each Appearing, so this check stops a page
            // from being added twice and its messenger subscription from being repeated.
            if (_applicationStatusViewDictionnary.Contains(_containingPage))
            {
                return;
            }

            _applicationStatusViewDictionnary.Add(_containingPage, this);
            Messenger.Default.Register<DisplayStatusMessage>(this, DisplayMessage);
        }

        private void UnregisterInstance()
        {
            // A repeated Disappearing finds no entry and returns, so removal and unsubscription
            // happen at most once per registration.
            if (!_applicationStatusViewDictionnary.Contains(_containingPage))
            {
                return;
            }

            _applicationStatusViewDictionnary.Remove(_containingPage);
            Messenger.Default.Unregister<DisplayStatusMessage>(this);
        }

        private void DisplayMessage(DisplayStatusMessage statusMessage)
        {
            // Suppose page A's banner registers and then page B's does. B's banner is now last, so
            // A's returns here. Once B disappears, A's banner is last again. If the dictionary is
            // empty, the value is null and nothing is shown.
            object currentLayout = _applicationStatusViewDictionnary.Count > 0 ? _applicationStatusViewDictionnary[_applicationStatusViewDictionnary.Count - 1] : null;

            if (currentLayout != this)
            {
                return;
            }
            // The messenger calls handlers on the sender's thread, so the property and visual
            // changes are moved to the UI thread.
            ThreadHelper.InvokeOnUIThread(
                async () =>
                {
                    Message = statusMessage.Message;

                    // Any severity not listed gets a transparent background.
                    switch (statusMessage.MessageSeverity)
                    {
                        case DisplayStatusMessage.Severity.Warning:
                            {
                                BackgroundColor = Color.FromHex("#999990");
                                break;
                            }
                        case DisplayStatusMessage.Severity.Error:
                            {
                                BackgroundColor = Color.FromHex("#FF3535");
                                break;
                            }
                        case DisplayStatusMessage.Severity.ScanToReturnOnShoppingForMc18:
                            {
                                BackgroundColor = Color.FromHex("#F18825");
                                break;
                            }
                        default:
                            {
                                BackgroundColor = Color.Transparent;
                                break;
                            }
                    }

                    // If another message arrives during the three seconds, it starts its own fade
                    // sequence alongside this one.
                    await this.FadeTo(1, 125, Easing.CubicIn);
                    await Task.Delay(TimeSpan.FromSeconds(MessageDisplayDelaySeconds));
                    await this.FadeTo(0, 125, Easing.CubicIn);
                });
        }
    }
}
