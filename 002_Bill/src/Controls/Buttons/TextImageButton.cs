using Xamarin.Forms;

namespace Bill.Controls.Buttons
{
    /// <summary>A button with an icon before its text (Button's ImageSource, Text, Command).</summary>
    public class TextImageButton : Button
    {
        public TextImageButton()
        {
            ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 10);
        }
    }
}
