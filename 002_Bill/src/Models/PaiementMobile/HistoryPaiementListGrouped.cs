/*
 * Payment transactions grouped under one store, with the store's name kept in StoreName.
 */
using Bill.Core.Collections;
using Bill.Extensions;
using VelraDor.Model;

namespace Bill.Models.PaiementMobile
{
    public class HistoryPaiementListGrouped : ObservableRangeCollection<PaiementMobileTransaction>
    {
        public string StoreName { get; set; }
    }
}
