/*
 * Holds a bindable prize list for a tombola modal and offers an actions menu with one rules
 * option. Choosing it opens the rules from the URL given to the constructor. The rules are
 * downloaded and opened as a PDF or shown in a modal web view, depending on the format string.
 */
using System;
using System.Collections.Generic;
using Bill.Data;
using Bill.Models;
using Bill.Models.Jeux;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.UI;
using Bill.UI.Divers;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Tombola.TombolaList
{
    public class PrizesDetailsModalViewModel : ViewModelExtended
    {
        internal const string TombolaKey = "JeuTombola";
        static readonly string OPTIONS_REGLEMENT = TextResources.Jeux_OptionWeko_Reglement;
        string _urlReglement;
        string _reglementFormat;

        List<Prize> _prizes;
        public List<Prize> Prizes
        {
            get => _prizes;
            set => Set(() => Prizes, ref _prizes, value);
        }

        /// <summary>
        /// The expression body creates a new Command on each read of this property.
        /// </summary>
        public Command OpenActionsMenuCommand => new Command(OpenActionsMenuClicked);

        public PrizesDetailsModalViewModel(string urlReglement, string reglementFormat) : base(StatisticsInfo.Modules.Tombola, TrackView.None)
        {
            _urlReglement = urlReglement;
            _reglementFormat = reglementFormat;
        }

        async void OpenActionsMenuClicked()
        {
            var result = await ContextActionsHelper.RequestChoiceWithoutTitle(OPTIONS_REGLEMENT);

            // If the menu is dismissed without a choice, nothing happens.
            if (!result.Answered) return;

            // A null rules URL turns the choice into a no-op.
            if (result.Choice == OPTIONS_REGLEMENT && _urlReglement != null)
            {
                // The format is matched by substring, so any format containing "pdf" takes the
                // download path.
                if (_reglementFormat.Contains("pdf"))
                {
                    // The returned local path is opened with the PDF MIME type.
                    string path = await UrlHelper.DownloadFileAsync(_urlReglement, "reglement.pdf", true);
                    OpenFileHelper downloadFile = new OpenFileHelper();
                    downloadFile.OpenFileFromPath(path, "application/pdf");
                }
                else
                {
                    // Other formats show the encoded URL in a modal web view.
                    await NavigationService.PushModal(new PopUpWebViewModel(UrlHelper.UrlEncode(_urlReglement), TextResources.Jeux_ReglementModal_TitreVue, StatisticsInfo.Modules.None, true, null), true, false);
                }

            }
        }


    }
}
