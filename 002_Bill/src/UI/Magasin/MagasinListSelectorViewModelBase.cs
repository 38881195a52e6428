using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Magasin;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Xamarin.Forms;
using static Bill.Services.NorlavexService;

namespace Bill.UI.Magasin
{
    /// <summary>
    /// Store list shown by MagasinListSelectorView: a search text that reloads the list, the stores
    /// grouped in sections, and a tap that makes the tapped store the current one. Subclasses say
    /// where the stores come from and what choosing one does.
    /// </summary>
    public abstract class MagasinListSelectorViewModelBase : ViewModelExtended
    {
        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (Set(() => SearchText, ref _searchText, value))
                    LoadAsync().FireAndForget();
            }
        }

        private List<IGrouping<string, MagasinSearchResult>> _groupedMagasins;
        public List<IGrouping<string, MagasinSearchResult>> GroupedMagasins
        {
            get => _groupedMagasins;
            set => Set(() => GroupedMagasins, ref _groupedMagasins, value);
        }

        private bool _tutorialMessageVisible;
        public bool TutorialMessageVisible
        {
            get => _tutorialMessageVisible;
            set => Set(() => TutorialMessageVisible, ref _tutorialMessageVisible, value);
        }

        public Command<MagasinSearchResult> SelectMagasinCommand => new Command<MagasinSearchResult>(magasin => ChangeCurrentMagasin(magasin).FireAndForget());

        public Command RefreshCommand => new Command(() => LoadAsync(true).FireAndForget());

        protected MagasinListSelectorViewModelBase(StatisticsInfo.Modules statisticModuleKey, TrackView tagview) : base(statisticModuleKey, tagview)
        {
        }

        protected abstract Task LoadAsync(bool refreshing = false);

        protected abstract Task ChangeCurrentMagasin(MagasinSearchResult magasin);
    }
}
