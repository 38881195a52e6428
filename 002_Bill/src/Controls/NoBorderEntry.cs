/*
 * Entry subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace Bill.Controls
{
    public class NoBorderEntry : Entry
    {
        public NoBorderEntry()
        {
        }
    }
}
