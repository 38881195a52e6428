/*
 * Source of a product tag, with Unknown as 0 and memo origins split by screen.
 */
namespace Bill.Models.InfoProduit
{
    public enum InfoProduitTagOrigin
    {
        Unknown = 0,
        Prospectus = 1,
        Promotions = 2,
        Selection = 3,
        Scan = 4,
        MemoFromPromotion = 5,
        MemoFromScan = 6,
    }
}
