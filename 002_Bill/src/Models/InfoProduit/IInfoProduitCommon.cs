/*
 * Shared contract for product items: general, product and Pastilles image lists, a discount image
 * URL, a label, a decimal price and an original price held as text. Only ProductPhotos and
 * Pastilles are read-only.
 */
using System.Collections.Generic;

namespace Bill.Models.InfoProduit
{
    /// <summary>
    /// Item on Ma Sélection and Liste Memo
    /// </summary>
    public interface IInfoProduitCommon
    {

        IList<ProductImage> GeneralPhotos { get; set; }
        IList<ProductImage> ProductPhotos { get; }
        IList<ProductImage> Pastilles { get; }
        string DiscountImgURL { get; set; }
        string Libelle { get; set; }
        decimal Price { get; set; }
        string OriginPrice { get; set; }
    }
}
