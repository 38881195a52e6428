using System.Threading.Tasks;
using Bill.Core;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.Compte;
using static Bill.Services.NorlavexService;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The end of card creation: shows the new card's number; registering it closes the creation
    /// screens and opens the card form with that number filled in.
    /// </summary>
    public class ConfirmationCreationViewModel : ViewModelExtended
    {
        private string _fidNumber;

        public string FidNumber
        {
            get => _fidNumber;
            set => Set(() => FidNumber, ref _fidNumber, value);
        }

        public CommandAsync RegisterCardCommand => new CommandAsync(RegisterCard);

        public ConfirmationCreationViewModel() : base(StatisticsInfo.Modules.CreationFid, TrackView.None)
        {
            IsLoaded = true;
        }

        private Task RegisterCard()
        {
            NavigationService.PopModal(true, true, () =>
                NavigationService.PushModal(new FillFidelityCardViewModel { FidelityCardNumber = FidNumber }, true, true).FireAndForget());
            return Task.CompletedTask;
        }
    }
}
