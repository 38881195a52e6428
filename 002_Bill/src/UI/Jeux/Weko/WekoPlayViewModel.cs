/*
 * A view model for choosing a fixed count of numbers on a grid and sending them to the server for
 * a draw at a given date. SelectedNumbers is the shared state. While the page is showing, each
 * change to it refreshes the missing-count text and re-evaluates whether ValidateCommand can run.
 * ValidateCommand only becomes runnable once the count matches MaxSelection. Validate then posts
 * the grid id and numbers, and on success shows a confirmation whose callback closes the page and
 * registers Weko notifications.
 */
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using static Bill.Services.NorlavexService;

namespace Bill.UI.Jeux.Weko
{
    public class WekoPlayViewModel : ViewModelExtended
    {
        private ObservableCollection<int> _selectedNumbers;
        /// <summary>
        /// Sent unchanged as the payload Id so the server knows which grid the numbers belong to.
        /// </summary>
        private string                    _gridId;
        private String _textTirage;
        private DateTime _dateTirage;
        private String _textNumberMissing;
        private int _maxSelection;
        private int _gridSize;
        public Command        ValidateCommand { get; set; }
        public string TextTirage { get => _textTirage; set { Set(() => TextTirage, ref _textTirage, value); } }
        public string TextNumberMissing { get => _textNumberMissing; set { Set(() => TextNumberMissing, ref _textNumberMissing, value); } }

        public int GridSize { get => _gridSize; set { Set(() => GridSize, ref _gridSize, value); } }

        public int MaxSelection { get => _maxSelection; set { Set(() => MaxSelection, ref _maxSelection, value); } }

        public ObservableCollection<int> SelectedNumbers { get => _selectedNumbers; set { Set(() => SelectedNumbers, ref _selectedNumbers, value); } }

      

        /// <summary>
        /// MaxSelection and SelectedNumbers must be set before UpdateTextNumberMissing runs, since
        /// the text is computed from both.
        /// </summary>
        public WekoPlayViewModel(int gridSize, int maxSelection, string gridId, DateTime dateTirage) : base(StatisticsInfo.Modules.Weko, TrackView.None)
        {
            GridSize        = gridSize;
            MaxSelection    = maxSelection;
            SelectedNumbers = new ObservableCollection<int>();
            _gridId         = gridId;
            _dateTirage = dateTirage;
            TextTirage = String.Format(TextResources.Jeux_JouerWeko_DateTirage, _dateTirage.ToFormattedDateTime());
            // CanValidate is evaluated here, so with an empty selection the command starts
            // disabled unless maxSelection is 0.
            ValidateCommand = new Command(Validate, CanValidate);
            UpdateTextNumberMissing();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is attached to whichever collection instance SelectedNumbers holds now,
            // so changes made before the page appears don't refresh the text or the command.
            SelectedNumbers.CollectionChanged += SelectedNumbers_CollectionChanged;
        }

      

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Detaching here pairs with OnAppearing so repeated appear/disappear cycles never
            // stack duplicate handlers.
            SelectedNumbers.CollectionChanged -= SelectedNumbers_CollectionChanged;
        }
        
        /// <summary>
        /// Exact equality: with MaxSelection 5, a count of 4 or of 6 both keep the command
        /// disabled.
        /// </summary>
        private bool CanValidate() => MaxSelection == SelectedNumbers.Count;

        private async void Validate()
        {
            // The offline check comes before the loading flags change, so no loading state is
            // shown when nothing is sent.
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new Tools.Messages.Msg.DisplayMsg(true) {Message = TextResources.Jeux_JouerWeko_ValidationPasInternet});
                return;
            }

            IsLoaded  = false;
            IsLoading = true;

            WekoPayload payload = new WekoPayload
                                  {
                                      Id      = _gridId,
                                      Numbers = SelectedNumbers.Select(n => n.ToString()).ToArray()
                                  };
            try
            {
                GenericResponse<string> response = await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.SET_WEKOGRID, payload);

                // On a failed response the server's own error message is shown; the finally block
                // still restores the loading flags after this return.
                if (!response.IsSuccessfull())
                {
                    Messenger.Default.Send(new Tools.Messages.Msg.DisplayMsg(false) { Title = TextResources.Commun_PopUp_Desole, Message = response.ErrorMsg });
                    return;
                }

                // The callback given to the confirmation closes the page and registers Weko
                // notifications, so these happen only after a successful post.
                MessageHelper.DisplayInformation(TextResources.Jeux_JouerWeko_ConfirmationTitre, String.Format(TextResources.Jeux_JouerWeko_ConfirmationDescription, _dateTirage.ToFormattedDateTime()), () =>
                                                                                                                                                                                             {
                                                                                                                                                                                                 NavigationService.PopViewFromTabControl();
                                                                                                                                                                                                 DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.Weko, false);
                                                                                                                                                                                             }
                                                );
            }
            catch (Exception)
            {
                // Any exception from the request or from handling its response ends here with a
                // generic server-error message.
                Messenger.Default.Send(new Tools.Messages.Msg.DisplayMsg(true) {Message = TextResources.Jeux_JouerWeko_ErreurServeur});
            }
            finally
            {
                // Runs on every path after the flags were set, including the early return, so the
                // page never stays in its loading state.
                IsLoading = false;
                IsLoaded  = true;
            }

        }
            
        
        private void SelectedNumbers_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateTextNumberMissing();
            // Re-queries CanValidate so the button's enabled state follows each add or remove.
            ValidateCommand.ChangeCanExecute();
        }
        
        private void UpdateTextNumberMissing()
        {
            // Example: MaxSelection 6 with 4 selected gives 2, so the plural text is used. A count
            // above the maximum gives a negative value, which also falls into the plural branch.
            int number = MaxSelection - SelectedNumbers.Count;
            if (number == 0)
                TextNumberMissing = TextResources.Jeux_JouerWeko_NombreOK;
            else if(number == 1)
                TextNumberMissing = String.Format(TextResources.Jeux_JouerWeko_ManqueSingulier, number);
            else
                TextNumberMissing = String.Format(TextResources.Jeux_JouerWeko_ManquePluriel, number);
        }
    }
}
