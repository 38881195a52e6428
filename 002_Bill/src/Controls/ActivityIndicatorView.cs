using Xamarin.Forms;

namespace Bill.Controls
{
    /// <summary>
    /// The loading spinner of a screen: shown over it while its view model's IsLoading is true.
    /// </summary>
    public class ActivityIndicatorView : ContentView
    {
        public ActivityIndicatorView()
        {
            HorizontalOptions = VerticalOptions = LayoutOptions.Fill;
            var spinner = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = (Color)Application.Current.Resources["TormeliaPrimaryColor"]
            };
            spinner.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            this.SetBinding(IsVisibleProperty, "IsLoading");
            Content = spinner;
        }
    }
}
