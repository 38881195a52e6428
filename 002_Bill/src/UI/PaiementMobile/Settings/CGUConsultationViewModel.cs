/*
 * An empty payment view model; all its behaviour comes from PaymentViewModelBase.
 */
using Bill.Services;

namespace Bill.UI.PaiementMobile.Settings
{
    public  class CGUConsultationViewModel: PaymentViewModelBase
    {
        #region Constructor
        public CGUConsultationViewModel()
        {
        }
        #endregion
    }
}
