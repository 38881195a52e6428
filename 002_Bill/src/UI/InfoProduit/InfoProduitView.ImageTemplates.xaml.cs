/*
 * Builds two image templates for this view: a larger centred image whose property changes go to a
 * handler in the class, and a fixed 60 by 60 thumbnail, both binding the cached image source to
 * each item's Url.
 */
using Bill.Models.InfoProduit;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Essentials;
using ZXing;
using Bill.Controls.Images;

namespace Bill.UI.InfoProduit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoProduitView : Bill.Controls.Navigation.TabContentView
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory runs once for each item created, so every image gets its own binding and
            // its own handler subscription.
            var dataTemplate = new DataTemplate(() =>
            {
                var webImage = new Bill.Controls.Images.WebImage()
                {
                    WidthRequest = 168,
                    HorizontalOptions = LayoutOptions.Center
                };
                // Using nameof keeps the binding path in step with ProductImage.Url if that
                // property is renamed.
                webImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding(nameof(ProductImage.Url)));
                webImage.PropertyChanged += Handle_CarouselImagePropertyChanged;
                return webImage;
            });
            return dataTemplate;
        }

        private DataTemplate LoadItemTemplate()
        {
            var dataTemplate = new DataTemplate(() =>
            {
                // Width and height are both fixed here, while the larger template fixes only the
                // width.
                var webImage = new Bill.Controls.Images.WebImage()
                {
                    WidthRequest = 60,
                    HeightRequest = 60,
                };
                webImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding(nameof(ProductImage.Url)));
                return webImage;
            });
            return dataTemplate;
        }
    }
}
