/*
 * Keeps a view at a fixed width-to-height Ratio by handling its SizeChanged events and filling in
 * the size request named by Adjust from the other measured dimension. Only a request still at the
 * Xamarin.Forms unset value -1 is written, so explicit sizes take precedence.
 */
using System;
using Bill.Extensions;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class AspectRatioBehavior : Behavior<View>
    {
        public float Ratio { get; set; }

        public AdjustProperty Adjust { get; set; } = AdjustProperty.Height;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.SizeChanged += ViewSizeChanged;
        }
        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.SizeChanged -= ViewSizeChanged;
        }
        private void ViewSizeChanged(object sender, EventArgs e)
        {
            View bindable = (View)sender;

            // Nothing changes when the measured shape already matches Ratio, as judged by
            // IsAlmost.
            if ((bindable.Width / bindable.Height).IsAlmost(Ratio)) { return; }
            if (Adjust == AdjustProperty.Height)
            {
                if (bindable.HeightRequest == -1)
                {
                    // With Ratio 1.5 and a width of 300, this requests a height of 200.
                    bindable.HeightRequest = bindable.Width / Ratio;
                }
            }
            else
            {
                if (bindable.WidthRequest == -1)
                {
                    bindable.WidthRequest = bindable.Height * Ratio;
                }
            }
        }

        public enum AdjustProperty { Width = 0, Height = 1 }
    }
}
