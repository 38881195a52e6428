/*
 * View model for a tutorial modal whose texts depend on the case it is opened for. On appearing,
 * it reads the "case" navigation parameter and parses it into a ShowCase value. It then fills the
 * page title, body and heading texts from TextResources for that case. The TitleText and
 * SubtitleText setters also notify GotTitle and GotSubTitle, so bindings that depend on whether a
 * heading exists refresh with them.
 */
using System;
using System.Linq;
using Bill.Data;
using Bill.Services;
using Bill.Services.Statistics;

namespace Bill.UI.Divers
{
    public class TutoHtmlLabelModalViewModel : ViewModelExtended
    {
        /// <summary>
        /// This key is looked up in Parameters on appearing. Its value must be a ShowCase member
        /// name or numeric value for Enum.TryParse to succeed.
        /// </summary>
        internal const string CaseParameterKey = "case";
        
        #region Propriétés
        private string _validText;
        public string ValidText
        {
            get { return _validText; }
            set { Set(() => ValidText, ref _validText, value); }
        }
        private string _titlePageText;
        public string TitlePageText
        {
            get { return _titlePageText; }
            set { Set(() => TitlePageText, ref _titlePageText, value); }
        }
        private string _titleText;
        public string TitleText
        {
            get { return _titleText; }
            set
            {
                Set(() => TitleText, ref _titleText, value);
                // GotTitle is computed from TitleText and has no setter of its own, so its change
                // is raised here by hand.
                RaisePropertyChanged(nameof(GotTitle));
            }
        }
        private string _subtitleText;
        public string SubtitleText
        {
            get { return _subtitleText; }
            set
            {
                Set(() => SubtitleText, ref _subtitleText, value);
                RaisePropertyChanged(nameof(GotSubTitle));
            }
        }

        /// <summary>
        /// Any non-null, non-empty title counts, including a whitespace-only one.
        /// </summary>
        public bool GotTitle => !string.IsNullOrEmpty(TitleText);
        public bool GotSubTitle => !string.IsNullOrEmpty(SubtitleText);

        /// <summary>
        /// This defaults to Enseigne, the first enum member. When the parameter is missing or
        /// invalid, the value already held is used.
        /// </summary>
        public ShowCase ActualCase { get; set; }
        
        #endregion
        
        #region Constructeurs

        public TutoHtmlLabelModalViewModel() : base(StatisticsInfo.Modules.None, NorlavexService.TrackView.None)
        {

        }
        #endregion
        
        #region Méthodes
        public override void OnAppearing()
        {
            base.OnAppearing();
            // FirstOrDefault yields null when no parameter has the key, and ?.Value then gives
            // null instead of throwing.
            var pm = Parameters.FirstOrDefault(parameter => parameter.Key == CaseParameterKey)?.Value;
            // Example: "Achat" parses to ShowCase.Achat, but "achat" fails because the parse is
            // case-sensitive, and ActualCase stays unchanged.
            if ((pm != null) && (Enum.TryParse(pm, out ShowCase pReport)))
                ActualCase = pReport;

            // Only Avantage, TELBonus and TicketDemat set SubtitleText. The other cases leave it
            // as it was, which is null on a fresh instance, so GotSubTitle stays false.
            switch (ActualCase)
            {
                case ShowCase.Enseigne:
                    TitlePageText = TextResources.Tuto_Enseigne_TitrePage;
                    ValidText = TextResources.MesCommunications_Tuto_Enseigne;
                    TitleText = TextResources.MesCommunications_Tuto_TitreEnseigne;
                    break;
                case ShowCase.Achat:
                    TitlePageText = TextResources.Tuto_Achat_TitrePage;
                    ValidText = TextResources.MesCommunications_Tuto_Achat;
                    TitleText = TextResources.MesCommunications_Tuto_TitreAchat;
                    break;
                case ShowCase.Dashboard:
                    TitlePageText = TextResources.Budget_Principale_Titre;
                    ValidText = TextResources.Budget_Aide_DescriptionUn;
                    // The title and subtitle resources are joined with a space into one heading
                    // instead of filling SubtitleText.
                    TitleText = $"{TextResources.Budget_Aide_Titre} {TextResources.Budget_Aide_SousTitre}";
                    break;
                case ShowCase.Avantage:
                    ValidText = TextResources.Compte_Generosite_Tuto;
                    TitleText = TextResources.Compte_Generosite_TitreTuto;
                    SubtitleText = TextResources.Compte_Generosite_SousTitreTuto;
                    TitlePageText = TextResources.Compte_Generosite_Titre;
                    break;
                case ShowCase.TELBonus:
                    ValidText = TextResources.Compte_Generosite_TELBonusTuto;
                    TitleText = TextResources.Compte_Generosite_TELBonusTutoTitre;
                    SubtitleText = TextResources.Compte_Generosite_TELBonusTutoSousTitre;
                    TitlePageText = TextResources.Compte_Generosite_TELBonusTutoTitrePage;
                    break;
                case ShowCase.TicketDemat:
                    TitlePageText = TextResources.Tuto_TicketDemat_TitrePage;
                    ValidText = TextResources.MesCommunications_Tuto_TicketDemat_Description;
                    TitleText = TextResources.MesCommunications_Tuto_TicketDemat_Titre;
                    SubtitleText = TextResources.MesCommunications_Tuto_TicketDemat_SousTitre;
                    break;
            }
        }
        #endregion

        public enum ShowCase
        {
            Enseigne,
            Achat,
            Dashboard,
            Avantage,
            TELBonus,
            TicketDemat
        }
    }
}
