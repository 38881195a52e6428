using System.Collections.Generic;

namespace VelraDor.Model
{
    /// <summary>
    /// The basket a till has attached to the wallet's barcode. Amounts are in cents.
    /// </summary>
    public class BasketInformation
    {
        public string StoreName { get; set; }
        /// <summary>ISO 8601 date and time, with its offset.</summary>
        public string Date { get; set; }
        public int Amount { get; set; }
        public List<PayMethod> PayMethods { get; set; }
        public string DefaultPayMethodRef { get; set; }
        /// <summary>The first one is the store card's balance that may pay part of the basket.</summary>
        public List<PayMethodRestriction> PayMethodRestrictions { get; set; }
    }

    public class PayMethodRestriction
    {
        public int MaxAmount { get; set; }
    }
}
