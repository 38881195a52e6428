/*
 * Display form of a payment SDK transaction, holding the date and the amount as ready-made
 * strings.
 */
using System;
using Bill.Extensions;
using VelraDor.Model;
using Xamarin.Forms;

namespace Bill.Models.PaiementMobile
{
    public class PaiementMobileTransaction
    {
        public string Date { get; set; }
        public string Amount { get; set; }
        
        public PaiementMobileTransaction(Transaction sdkTransaction)
        {
            // Keeps the clock time written in the string without converting its offset, then
            // formats the day, the abbreviated month and the four-digit year in the current
            // culture.
            Date = DateTimeOffset.Parse(sdkTransaction.Date).DateTime.ToString("d MMM yyyy");
            Amount = sdkTransaction.Amount.BankingToDouble().ToGalmetroPriceString(2, "€", false);
        }
    }
}
