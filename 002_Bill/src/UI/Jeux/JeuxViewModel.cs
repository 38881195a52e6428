/*
 * Serves the games tab. It has one command per game, each of which pushes that game's view onto
 * the tab navigation. Visibility flags come from whether an account exists and whether each game's
 * service is activated. A messenger subscription to account updates raises change notifications
 * for all five flags. The subscription is re-registered when the view disappears.
 */
using System;
using Xamarin.Forms;
using Bill.Services.Statistics;
using static Bill.Services.NorlavexService;

namespace Bill.UI.Jeux
{
    public class JeuxViewModel : ViewModelExtended
    {
        internal const string RootLink = "jeux";

		public Command GoToScratchCommand
		{
			get { return new Command(GoToScratch); }
		}

        public Command GoToWekoCommand
        {
            get { return new Command(GoToWeko); }
        }

        public Command GoToTombolaCommand
        {
            get { return new Command(GoToTombola); }
        }

        /// <summary>
        /// Both registration flags are read straight from App.AppContext on every access. Bindings
        /// learn of account changes only through the messenger handler.
        /// </summary>
        public bool IsRegistrationNeeded
        {
            get => App.AppContext.CurrentAccount == null;
        }

        public bool IsRegistrationDone
        {
            get => App.AppContext.CurrentAccount != null;
        }

        /// <summary>
        /// With the scratch service activated but no current account this is false. Each game flag
        /// needs both conditions.
        /// </summary>
        public bool HasGrattage
        {
            get => Models.Services.ServiceDescriptor.GET_SCRATCHINGCARD.IsActivated()  &&  IsRegistrationDone;
        }

        public bool HasWeko
        {
            get => Models.Services.ServiceDescriptor.GET_WEKOHOME.IsActivated() && IsRegistrationDone;
        }

        public bool HasTombola
        {
            get => Models.Services.ServiceDescriptor.GET_TOMBOLAHOME.IsActivated() && IsRegistrationDone;
        }

        public JeuxViewModel() : base (StatisticsInfo.Modules.None, TrackView.None)
        {
            RegisterAccountHandler();
        }

        /// <summary>
        /// The handler is registered with this instance as recipient. It notifies all five flags
        /// because each one derives from CurrentAccount.
        /// </summary>
        private void RegisterAccountHandler()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<Tools.Messages.Msg.CurrentAccountUpdatedMsg>(this, (action) => 
            {
                RaisePropertyChanged(() => IsRegistrationDone);
                RaisePropertyChanged(() => IsRegistrationNeeded);
                RaisePropertyChanged(() => HasWeko);
                RaisePropertyChanged(() => HasGrattage);
                RaisePropertyChanged(() => HasTombola);
            });
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            // This drops every Messenger registration of this instance; the account handler
            // is then set up again so the tab stays current while hidden.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
            RegisterAccountHandler();
        }

		private void GoToScratch()
		{
			NavigationService.PushViewFromTabControl(new Grattage.GrattageListViewModel());
		}

		private void GoToWeko()
		{
            NavigationService.PushViewFromTabControl(new Weko.WekoHomeViewModel());
		}

		/// <summary>
		/// Unlike the other two handlers, this one takes the command parameter and uses the generic
		/// push overload, which gets a type instead of a view model instance.
		/// </summary>
		private void GoToTombola(object obj)
		{
			NavigationService.PushViewFromTabControl<Tombola.TombolaListViewModel>();
		}
    }
}
