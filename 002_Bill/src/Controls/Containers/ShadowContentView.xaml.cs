/*
 * Code-behind for an obsolete XAML-compiled ContentView; its constructor only loads the XAML
 * markup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Containers
{
    [Obsolete("Use ShadowContainer instead"), XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShadowContentView : ContentView
    {

        public ShadowContentView()
        {
            InitializeComponent();

        }
    }
}
