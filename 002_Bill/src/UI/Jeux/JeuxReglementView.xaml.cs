/*
 * Code-behind for a PopinView subclass whose only logic is building the content declared in its
 * XAML when it is constructed.
 */
using System.Runtime.CompilerServices;
using Bill.AttachedProperties;
using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Bill.UI.Jeux
{
    public partial class JeuxReglementView : PopinView
    {
        public JeuxReglementView()
        {
            // Elements named in the XAML stay null until this call loads the markup.
            InitializeComponent();
        }
    }
}
