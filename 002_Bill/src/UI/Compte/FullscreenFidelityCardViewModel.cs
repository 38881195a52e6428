/*
 * Shows a fidelity card number full screen. Setting FidelityCardNumber splits it into three
 * display parts: one character, then two groups of six spaced characters. Screen brightness is
 * forced to full while the view appears and set back to normal when it disappears. The close
 * command pops the modal.
 */
using System.Linq;
using Bill.Services.Abstract;
using Xamarin.Forms;
using static Bill.Services.NorlavexService;
using static Bill.Services.Statistics.StatisticsInfo;

namespace Bill.UI.Compte
{
    public class FullscreenFidelityCardViewModel : ViewModelExtended
    {
        private string _fidelityCardNumber;
        private string _cardNumberPart1;
        private string _cardNumberPart2;
        private string _cardNumberPart3;

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public Command CloseModalCommand => new Command(CloseModal);

        public string FidelityCardNumber
        {
            get => _fidelityCardNumber;
            set
            {
                // Set returns true only when the value changed, so the parts are rebuilt only on a
                // real change.
                if (Set(() => FidelityCardNumber, ref _fidelityCardNumber, value))
                    BuildCardNumbers();
            }
        }

        public string CardNumberPart1
        {
            get => _cardNumberPart1;
            set => Set(() => CardNumberPart1, ref _cardNumberPart1, value);
        }

        public string CardNumberPart2
        {
            get => _cardNumberPart2;
            set => Set(() => CardNumberPart2, ref _cardNumberPart2, value);
        }

        public string CardNumberPart3
        {
            get => _cardNumberPart3;
            set => Set(() => CardNumberPart3, ref _cardNumberPart3, value);
        }

        public FullscreenFidelityCardViewModel() : base(Modules.None, TrackView.None)
        {
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IBrightnessManagement>().ForceBrightnessFull();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Undoes the full brightness forced in OnAppearing.
            DependencyService.Get<IBrightnessManagement>().ForceBrightnessNormal();
        }

        private void BuildCardNumbers()
        {
            if (!string.IsNullOrWhiteSpace(FidelityCardNumber))
            {
                CardNumberPart1 = FidelityCardNumber.Substring(0, 1);
                // For "1234567890123" this gives "1", "2 3 4 5 6 7" and "8 9 0 1 2 3". Substring
                // throws ArgumentOutOfRangeException when the number has fewer than 13 characters.
                CardNumberPart2 = FidelityCardNumber.Substring(1, 6).ToCharArray().Aggregate("", (c, i) => c + i + " ").Trim();
                CardNumberPart3 = FidelityCardNumber.Substring(7, 6).ToCharArray().Aggregate("", (c, i) => c + i + " ").Trim();
            }
            else
            {
                // A null, empty or whitespace number shows zeros in the same layout.
                CardNumberPart1 = "0";
                CardNumberPart2 = CardNumberPart3 = "0 0 0 0 0 0";
            }
        }

        private void CloseModal()
        {
            NavigationService.PopModal(false);
        }
    }
}
