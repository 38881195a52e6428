/*
 * View model for the identity-success modal in the PassJeunes module; its single command closes
 * the modal by calling NavigationService.PopModal with false.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Bill.UI.Compte.PassJeunes
{
    public class SuccessIdentityViewModel : ViewModelExtended
    {
        public Command CloseModalCommand => new Command(CloseModal);

        public SuccessIdentityViewModel() : base(StatisticsInfo.Modules.PassJeunes)
        {

        }

        void CloseModal()
        {
            NavigationService.PopModal(false);
        }
    }
}
