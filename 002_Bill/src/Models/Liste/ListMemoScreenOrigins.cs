/*
 * Display strings naming the screen a memo entry came from. Note that the Promotion constant holds
 * the prospectus label.
 */
namespace Bill.Models.Liste
{
    public static class ListMemoScreenOrigins
    {
        public const string Market = "Le marché";
        public const string Promotion = "Prospectus";
        public const string MaSelection = "Ma sélection";
        public const string ScanInfoProduct = "Info produit";
        public const string MyCoupons = "Bon";
    }

}
