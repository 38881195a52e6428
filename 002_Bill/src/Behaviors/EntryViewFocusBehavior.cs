/*
 * Turns an Entry's return key into a Next key that moves focus to NextView, calling that view's
 * FocusOverride instead when it implements IFormFocusable.
 */
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class EntryViewFocusBehavior : Behavior<Entry>
    {
        public VisualElement NextView { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            // NextView is read only here, so it must be set before the behavior is attached;
            // without it the Entry is left untouched.
            if (NextView == null) { return; }
            bindable.ReturnType = ReturnType.Next;
            bindable.ReturnCommand = new Command(() =>
            {
                var formFocusable = NextView as Controls.Form.IFormFocusable;
                if (formFocusable != null) { formFocusable.FocusOverride(); return; }

                NextView.Focus();
            });
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.ReturnCommand = null;
        }
    }
}
