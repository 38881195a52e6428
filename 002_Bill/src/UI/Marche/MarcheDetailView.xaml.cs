/*
 * Builds each carousel item view through CreateProductDetailView. When the page disappears without
 * being told to persist, it clears the carousel items, binding context and content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Models.Marche;
using Bill.Data;

namespace Bill.UI.Marche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarcheDetailView
    {
        
        public MarcheDetailView()
        {
            InitializeComponent();
            // Each carousel item's view comes from calling CreateProductDetailView.
            marketDetailCarousel.ItemTemplate = new DataTemplate(CreateProductDetailView);
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // With mustPersist true, the items, binding and content are kept as they are.
            if (mustPersist)
                return;

            marketDetailCarousel.ItemsSource = null;
            BindingContext = null;
            Content = null;
        }
    }
}
