/*
 * Adds no members to ScrollView; it serves as a distinct type.
 */
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class ScrollViewWithPriority : ScrollView
    {

    }
}
