/*
 * Product contract with read-only identity, image, sticker, validity and price values. It also has
 * a settable catalog expiry, image and sticker URLs, and a flag for being added to the memo.
 */
using System;

namespace Bill.Models.Prospectus.Rayons
{
    public interface IProduit
    {
        long Id { get; }
        string Designation { get; }
        string Image { get; }
        string Sticker { get; }
        string Validite { get; }
        decimal Price { get; }


        DateTime CatalogExpirationDate { get; set; }
        string UrlImage { get; set; }
        string UrlSticker { get; set; }
        bool AddedToMemo { get; set; }
    }
}
