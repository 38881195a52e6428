using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Document;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.UI.CGU
{
    /// <summary>
    /// Shows one of the server's documents (LISTE_DOCUMENTS) in a web view: the terms of use, the
    /// privacy article or the mobile payment FAQ, chosen by the "case" parameter.
    /// </summary>
    public class TermsAndCondtionsViewModel : ViewModelExtended
    {
        internal const string CaseParameterKey = "case";

        /// <summary>
        /// Members are passed by name in the "case" parameter; each one names the document code it
        /// shows in DocumentCodes.
        /// </summary>
        public enum TermsCase
        {
            CGU_HOME,
            Article_5,
            FAQ_PM
        }

        private static readonly Dictionary<TermsCase, string> DocumentCodes = new Dictionary<TermsCase, string>
        {
            { TermsCase.CGU_HOME, "CGU" },
            { TermsCase.Article_5, "RGPD" },
            { TermsCase.FAQ_PM, "FAQ_PM" }
        };

        private string _title;
        public string Title
        {
            get => _title;
            set => Set(() => Title, ref _title, value);
        }

        private string _url;
        public string Url
        {
            get => _url;
            set => Set(() => Url, ref _url, value);
        }

        /// <summary>
        /// Without a "case" parameter (the link "CGU") the terms of use are shown.
        /// </summary>
        public TermsCase ActualCase { get; set; } = TermsCase.CGU_HOME;

        public Command PageLoadedCmd => new Command(() => IsLoading = false);

        public TermsAndCondtionsViewModel() : base(StatisticsInfo.Modules.None, NorlavexService.TrackView.None)
        {
        }

        public override async Task OnAppearingAsync()
        {
            var pm = Parameters.FirstOrDefault(parameter => parameter.Key == CaseParameterKey)?.Value;
            if (pm != null && Enum.TryParse(pm, out TermsCase termsCase))
                ActualCase = termsCase;

            IsLoading = true;
            var documents = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<List<Document>>(ServiceDescriptor.LISTE_DOCUMENTS, ViewModelCancellationToken);
            var document = documents?.FirstOrDefault(d => d.CodeDoc == DocumentCodes[ActualCase]);

            // A missing document (or no list at all while offline) shows the no-data view.
            if (document == null)
            {
                IsLoading = false;
                NoConnectionNoData = true;
                return;
            }

            Title = document.Title;
            Url = document.Url;
            IsLoaded = true;
        }
    }
}
