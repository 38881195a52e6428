/*
 * Builds the voucher-list cells for the account view in code: a new coupon cell for each voucher
 * item, and a last tappable "see more" tile. The tile sends its tap to a command read from the
 * binding context of the element named "Me". Colors and font sizes are read from the view's own
 * resources first, then from the application's.
 */
namespace Bill.UI.Compte {

    using System.Diagnostics.CodeAnalysis;


    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class MonCompteView : Bill.Controls.Navigation.TabContentView {

        /// <summary>
        /// Each call returns a new cell, so list items never share one instance.
        /// </summary>
        private object CreateVoucherItem ( ) {
            return new Bill.UI.Compte.BonAchat.Cell.CouponVoucherCell ( );
        }

        /// <summary>
        /// Nests image and label in a grid, the grid in a rounded frame, and the frame in a
        /// ViewCell.
        /// </summary>
        internal object CreateVoucherLastItemAddVoucher ( ) {
            var cell = new ViewCell ( );

            var frame = new Frame {
                Margin = new Thickness ( 10d, 20d ),
                Padding = new Thickness ( 0d ),
                BackgroundColor = (Color) GetStaticResource ( "TormeliaPrimaryColor" ),
                CornerRadius = 4f,
                HasShadow = false
            };

            var grid = new Grid {
                WidthRequest = 120d,
                HeightRequest = 120d,
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = 6d
            };
            // Row 0 is sized to the image and row 1 holds the label under it.
            grid.RowDefinitions.Add ( new RowDefinition { Height = GridLength.Auto } );
            grid.RowDefinitions.Add ( new RowDefinition ( ) );

            var tap = new TapGestureRecognizer ( );
            // The path starts at the named element's BindingContext, so the command follows that
            // context if it is replaced.
            tap.SetBinding ( TapGestureRecognizer.CommandProperty, new Binding ( "BindingContext.GoToAllCouponsVoucherCommand", source: this.FindByName<object> ( "Me" ) ) );
            grid.GestureRecognizers.Add ( tap );

            var image = new Image {
                Margin = new Thickness ( 0d, 20d, 0d, 0d ),
                WidthRequest = 45d,
                HeightRequest = 45d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Source = ImageSource.FromFile ( "compte_monCompte_mesBons" )
            };
            grid.Children.Add ( image );

            var label = new Label {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = (double) GetStaticResource ( "FontSizeBody2" ),
                TextColor = Color.White,
                Text = Bill.Data.TextResources.Compte_BonAchat_VoirPlus
            };
            Grid.SetRow ( label, 1 );
            grid.Children.Add ( label );

            frame.Content = grid;
            cell.View = frame;
            return cell;
        }

        /// <summary>
        /// A key in this view's dictionary overrides the application one; a key found in neither
        /// makes the application indexer throw.
        /// </summary>
        private object GetStaticResource ( string key ) {
            object value;
            if ( Resources != null && Resources.TryGetValue ( key, out value ) )
                return value;
            return Application.Current.Resources[key];
        }
    }
}
