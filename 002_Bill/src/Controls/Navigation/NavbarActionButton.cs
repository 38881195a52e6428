using Bill.Controls.Buttons;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    /// <summary>A text action of the nav bar (styled in Styles.xaml.cs).</summary>
    public class NavbarActionButton : Button
    {
    }

    /// <summary>An icon action of the nav bar (styled in Styles.xaml.cs).</summary>
    public class NavbarActionImageButton : ImageButtonExtended
    {
    }
}
