/*
 * Builds a centred block of two texts from TextResources, a title and a description, on the page
 * background colour, with padding 30 and spacing 10. The colour, fonts and font sizes are read
 * from the application resources once, in the constructor, so each key must exist there before the
 * view is created or the lookup throws.
 */
using Bill.Data;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    /// <summary>
    /// Shown in place of a screen that has neither cached data nor network.
    /// </summary>
    public class NoDataToDisplayAfterError : ContentView
    {
        public NoDataToDisplayAfterError()
        {
            BackgroundColor = (Color)Application.Current.Resources["ColorBackgroundPage"];
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(30),
                Spacing = 10,
                Children =
                {
                    new Label
                    {
                        // The title uses the H6 size in the semi-bold font, and the description
                        // uses the Body2 size.
                        Text = TextResources.Commun_PasDeConnexion_Titre,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = (double)Application.Current.Resources["FontSizeH6"],
                        FontFamily = (string)Application.Current.Resources["SemiBoldFont"]
                    },
                    new Label
                    {
                        Text = TextResources.Commun_PasDeConnexion_Description,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = (double)Application.Current.Resources["FontSizeBody2"]
                    }
                }
            };
        }
    }
}
