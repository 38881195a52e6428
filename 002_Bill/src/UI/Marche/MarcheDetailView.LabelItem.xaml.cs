/*
 * Builds the tappable logo for one label: a web image whose source comes from the label's ImgURL,
 * and whose tap runs the carousel's ShowLabelDetailCommand with that label as the parameter.
 */
using Bill.Controls.Buttons;
using Bill.Models.Marche;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Marche
{
	public partial class MarcheDetailView
	{
		/// <summary>
		/// A quality label of the product (built once for each of its labels): its logo, which
		/// opens the label's details.
		/// </summary>
		View CreateLabelItemView()
		{
                var img = new Controls.Images.WebImage
                {
                    WidthRequest = 55,
                    HeightRequest = 55
                };
                // Binds against the image's own BindingContext, so this needs the label as
                // context.
                img.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ImgURL"));
                img.SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Aspect.AspectFit);
                var tapGestureRecognizer = new TapGestureRecognizer();
                // The command comes from marketDetailCarousel's BindingContext, not from the
                // label.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ShowLabelDetailCommand",
                    source: marketDetailCarousel));
                // The "." path passes the whole bound label object to the command.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                   new Binding("."));
                img.GestureRecognizers.Add(tapGestureRecognizer);
                return img;
		}
	}
}
