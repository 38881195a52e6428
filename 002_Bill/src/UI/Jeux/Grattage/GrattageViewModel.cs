/*
 * Drives a scratch-card popup. Each update to PercentScrached runs CheckValue, which posts the
 * card's NumberId once scratching passes 30 percent, then marks the result revealed. The
 * "GrattageDone" message is sent only when the result is revealed and scratching has stopped,
 * whichever of the two happens last. Closing the popup pops the popin, waits, re-registers
 * notification UI and tags a winning event.
 */
using System.Threading.Tasks;
using Bill.Core;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Grattage
{
    public class GrattageViewModel : ViewModelExtended
    {
        private bool _hasTellGain;
        private ScratchingCard _card;
        private int _percentScrached;
        private bool _isScratching;
        private bool _resultRevealed;
        /// <summary>
        /// A new command is built each time the property is read.
        /// </summary>
        public Command ClosePopupCmd => new CommandAsync(ClosePopup);

        public ScratchingCard Card
        {
            get => _card;
            set => Set(() => Card, ref _card, value);
        }

        public bool IsScratching
        {
            get => _isScratching;
            set
            {
                // Set returns true only on a real change, so lifting the finger after the reveal
                // is what triggers the pending message.
                if (Set(() => IsScratching, ref _isScratching, value))
                {
                    ClearCardAfterRequest();
                }
            }
        }

        private bool ResultRevealed
        {
            get => _resultRevealed;
            set
            {
                if (_resultRevealed == value) return;
                _resultRevealed = value;
                ClearCardAfterRequest();
            }
        }
        public int PercentScrached
        {
            get => _percentScrached;
            set
            {
                Set(() => PercentScrached, ref _percentScrached, value);
                // Runs on every assignment; _hasTellGain keeps the post to one.
                CheckValue().FireAndForget();
            }
        }
        public GrattageViewModel() : base(StatisticsInfo.Modules.Grattage, NorlavexService.TrackView.None) { }

        private async Task CheckValue()
        {
            if (!_hasTellGain && PercentScrached > 30)
            {
                // Set before the await, so rapid updates such as 31 then 32 percent don't post
                // twice.
                _hasTellGain = true;
                var request = new ScratchedCardPayload
                {
                    NumberId = Card.NumberId
                };
                await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.SET_SCRATCHEDCARD, request, null, false, false, null);
                ResultRevealed = true;
            }
        }

        private void ClearCardAfterRequest()
        {
            // If the reveal lands mid-scratch, the message waits until IsScratching turns false;
            // resetting the flag sends it once per reveal.
            if (_resultRevealed &&
                !IsScratching)
            {
                Messenger.Default.Send("GrattageDone");
                _resultRevealed = false;
            }
        }

        private async Task ClosePopup()
        {
            // The list is only told to refresh if the card was reported as scratched.
            if (_hasTellGain)
            {
                Messenger.Default.Send("GrattageListViewChanged");
            }

            NavigationService.PopPopin();
            await Task.Delay(500);
            DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.Grattage, false);
            if (_card.IsWinner && _hasTellGain)
            {
                DependencyService.Get<NorlavexService>().TagEvent(NorlavexService.TrackEvent.GrattageGagnant);
            }
        }
    }

}
