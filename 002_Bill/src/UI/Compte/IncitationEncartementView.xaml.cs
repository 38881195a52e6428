using System;
using Bill.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    /// <summary>
    /// Shown in place of a screen that needs a card: invites to register one. With GotSetting, it
    /// also leads to the settings (through the screen's ShowSettingsCommand).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncitationEncartementView : ContentView
    {
        public IncitationEncartementView()
        {
            InitializeComponent();
        }

        public bool GotSetting
        {
            get => SettingsButton.IsVisible;
            set => SettingsButton.IsVisible = value;
        }

        private void RegisterButton_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<NavigationService>().PushModal<RegisterFidelityCardViewModel>();
        }
    }
}
