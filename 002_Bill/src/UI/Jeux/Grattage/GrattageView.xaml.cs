using System;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Grattage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrattageView : Controls.Navigation.PopinView
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Bill.UI.Jeux.Grattage.GrattageView" /> class.
        /// Le constructeur pour la vue.
        /// </summary>
        public GrattageView()
            : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Raises the appearing event.
        /// Evénement lorsque s'affiche la vue.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Permet de recevoir les messages de la ViewModel.

            Messenger.Default.Register<string>(this, message =>
            {
                // Every string sent on the default messenger reaches this handler, so only the
                // exact "GrattageDone" text triggers the fade.
                if (message == "GrattageDone")
                {
                    // Cache le scratchCard quand l'utilisateur a fini de gratter
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The scratch control sits above the result Frame in the same grid cell,
                        // so fading its opacity to 0 over 250 ms is what reveals the win or loss
                        // content underneath.
                        await scratchControl.FadeTo(0, 250);
                    });
                }

            });
        }

        /// <summary>
        /// Raises the disappearing event.
        /// Evénement lorsque on quitte la vue.
        /// </summary>
        public override void OnDisappearing()
        {
            // Unregistering here pairs with the registration in OnAppearing, so each appearance
            // holds a single active registration.
            base.OnDisappearing();

            // Annule l'enregistrement des messages
            Messenger.Default.Unregister(this);
        }
    }
}
