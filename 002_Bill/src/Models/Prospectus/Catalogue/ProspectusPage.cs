using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Models.Prospectus.Catalogue
{
    /// <summary>
    /// One page of a leaflet: the image shown (a local file once downloaded), its quality, its
    /// thumbnail for the mosaic and its product zones.
    /// </summary>
    public class ProspectusPage : INotifyPropertyChanged
    {
        /// <summary>Mosaic thumbnails are this wide; their height keeps the page's ratio.</summary>
        const double MosaicImageWidth = 150;

        string _thumbnail;

        internal ProspectusPage(int number, double pageRatio, ProspectusDetailsResponse.PageDetails details)
        {
            Number = number;
            PreferreMosaicImageWidth = MosaicImageWidth;
            PreferreMosaicImageHeight = MosaicImageWidth / pageRatio;
            ImageLD = details.ImageLD;
            ImageHD = details.ImageHD;
            _thumbnail = details.Thumbnail;
            Produits = details.Produits?.Select(zone => new ProspectusProduit(zone.Id, new Rectangle(zone.Left, zone.Top, zone.Width, zone.Height))).ToList()
                       ?? new List<ProspectusProduit>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>From 1.</summary>
        public int Number { get; }

        public string Image { get; set; }

        public ProspectusManager.ImageQuality CurrentImageQuality { get; set; }

        public string Thumbnail
        {
            get => _thumbnail;
            set
            {
                _thumbnail = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Thumbnail)));
            }
        }

        public double PreferreMosaicImageWidth { get; }

        public double PreferreMosaicImageHeight { get; }

        internal string ImageLD { get; }

        internal string ImageHD { get; }

        internal List<ProspectusProduit> Produits { get; }

        /// <summary>The product whose zone holds the point (fractions of the page), or null.</summary>
        public ProspectusProduit ProduitAt(Point point) => Produits.FirstOrDefault(produit => produit.Rect.Contains(point));
    }

    public class ProspectusProduit
    {
        public ProspectusProduit(long id, Rectangle rect)
        {
            Id = id;
            Rect = rect;
        }

        /// <summary>The product's id in PROMOTIONS_INFOS_PRODUIT.</summary>
        public long Id { get; }

        /// <summary>Its zone, in fractions of the page.</summary>
        public Rectangle Rect { get; }
    }
}
