/*
 * A ContentView that carries a delegate, set by its user, returning its on-screen position as
 * doubles.
 */
using System;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class ContentViewWithLocation : ContentView
    {
        public Func<double[]> GetAbsoluteOnScreenPosition { get; set; }
    }
}
