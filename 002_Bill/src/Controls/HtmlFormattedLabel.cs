/*
 * Label subclass that adds nothing beyond an empty constructor.
 */
using Xamarin.Forms;

namespace Bill.Controls
{
    public class HtmlFormattedLabel : Label
    {
        public HtmlFormattedLabel()
        {
        }
    }
}
