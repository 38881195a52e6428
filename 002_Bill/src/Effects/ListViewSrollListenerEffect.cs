/*
 * Names a platform routing effect and holds a public callback taking two doubles, which stays null
 * until a caller assigns it.
 */
using System;
using Xamarin.Forms;

namespace Bill.Effects
{
    public class ListViewSrollListenerEffect : RoutingEffect
    {
        public ListViewSrollListenerEffect() : base("STNamespace.ListViewSrollListenerEffect")
        {
        }

        public Action<double, double> OnScrollChangedAction;
    }
}
