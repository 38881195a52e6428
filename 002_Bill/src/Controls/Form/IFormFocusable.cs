
/*
 * Contract for a form element that supplies its own way of taking focus.
 */
namespace Bill.Controls.Form
{
    public interface IFormFocusable
    {
        void FocusOverride();
    }
}
