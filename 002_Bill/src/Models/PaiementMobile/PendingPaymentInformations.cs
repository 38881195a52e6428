/*
 * Summary of a payment awaiting confirmation, holding the store name, purchase date and total. It
 * is built either directly or from an SDK BasketInformation, and has formatted strings for
 * display.
 */
using System;
using Bill.Data;
using Bill.Extensions;
using VelraDor.Model;

namespace Bill.Models.PaiementMobile
{
    public class PendingPaymentInformations
    {
        public string ShopName { get; set; }
        public DateTime PurchaseDate { get; set; }
        public decimal Total { get; set; }

        public PendingPaymentInformations() { }

        public PendingPaymentInformations(string shopName, DateTime purchaseDate, decimal total)
        {
            ShopName = shopName;
            PurchaseDate = purchaseDate;
            Total = total;
        }

        public PendingPaymentInformations(BasketInformation basketInformation)
        {
            ShopName = basketInformation.StoreName;
            // Keeps the clock time written in the date string without converting its offset; a
            // string that does not parse throws FormatException.
            PurchaseDate = DateTimeOffset.Parse(basketInformation.Date).DateTime;
            Total = basketInformation.Amount.BankingToDouble();
        }

        public string FormatedTotal
        {
            get
            {
                // Formats Total with 2, "€" and false passed to ToGalmetroPriceString.
                return Total.ToGalmetroPriceString(2, "€", false);
            }
        }

        public string FormatedDate
        {
            get
            {
                // Joins the formatted short date and the formatted time with " à " between them.
                return $"{PurchaseDate.ToFormattedShortDate()} à {PurchaseDate.ToFormattedTime()}";
            }
        }
    }
}
