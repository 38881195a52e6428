/*
 * Builds and shows the "Ma sélection" list. A MaSelectionInfo is read from the cache or fetched
 * from the server, then turned into Group entries holding sub-groups of featured and promotional
 * articles, which the list binds through ListArticles. The base class drives loading through
 * LoadDataFromCache and LoadDataFromServer, and both go to LoadAsync. LoadAsync keeps the last
 * shown data in _currentMaSelection, so a server result equal to it does not rebuild the list.
 * Each article receives this view model's commands so its cell can open the product page or add
 * the article to the memo list. Setting the account's opt-in flag forces a fresh server load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Extensions;
using Bill.Models.InfoProduit;
using Bill.Models.Liste;
using Bill.Models.MaSelection;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.InfoProduit;
using Bill.ViewModels;
using Xamarin.Forms;

namespace Bill.UI.MaSelection
{
    public class MaSelectionListViewModel : ViewModelCacheAware
    {

        #region [ Properties ]

        /// <summary>
        /// LoadAsync refills this same instance on the UI thread with Clear and Add, so bound views
        /// get change notifications instead of a new collection.
        /// </summary>
        private ObservableCollection<Group> _listArticles = new ObservableCollection<Group>();
        public ObservableCollection<Group> ListArticles
        {
            get => _listArticles;
            set => Set(() => ListArticles, ref _listArticles, value);
        }

        /// <summary>
        /// Holds the last MaSelectionInfo the list was built from; a server result equal to it by
        /// IsEqualWith is ignored.
        /// </summary>
        private MaSelectionInfo _currentMaSelection;
        private bool _noData;

        #endregion [ Properties ]

        #region [ Command ]

        /// <summary>
        /// Each read of these properties creates a new Command, and LoadAsync hands the instance it
        /// reads to every article it shows.
        /// </summary>
        public Command<MaSelectionArticleBase> GoToArticleCommand => new Command<MaSelectionArticleBase>(GoToArticle);
        /// <summary>
        /// The command starts the add and does not wait for it to finish.
        /// </summary>
        public Command<MaSelectionArticleBase> AddArticleToMemoCommand => new Command<MaSelectionArticleBase>(article => AddArticleToMemoAsync(article).FireAndForget());
        public Command HasValidatedOptinCommand => new Command(HasValidatedOptin);

        #endregion [ Command ]

        /// <summary>
        /// The base class is told to load from the cache first and then from the server, and it is
        /// passed the MaSelection statistics module and tracked view.
        /// </summary>
        public MaSelectionListViewModel() :base(LoadingMode.LoadFromCacheThenServer, Services.Statistics.StatisticsInfo.Modules.MaSelection,
            TrackView.MaSelection)
        {

        }
        
        #region [Private]

        
        /// <summary>
        /// Opens the product page for the article's EAN inside the current tab, tagged with the
        /// Selection origin; the loading flags are switched around the push.
        /// </summary>
        private void GoToArticle(MaSelectionArticleBase article)
        {
            IsLoaded = false;
            IsLoading = true;

            // construit la vue de l'infoproduit ean 
            InfoProduitViewModel oInfoProduitViewModel = new InfoProduitViewModel
            {
                HasBackButton = true,
                HasScanButton = false,
            };
            oInfoProduitViewModel.AddParameter("ecranorigine", InfoProduitTagOrigin.Selection.ToString());
            oInfoProduitViewModel.AddParameter("ean", article.Ean);
            NavigationService.PushViewFromTabControl(oInfoProduitViewModel);
            IsLoading = false;
            IsLoaded = true;

        }

        /// <summary>
        /// Returns false when the cache is empty, when the server returns nothing, or when the
        /// server data equals what is already shown. Otherwise it rebuilds the groups. It then
        /// returns true for a server load, and true for a cache load whenever ListArticles is
        /// non-null, also after an exception.
        /// </summary>
        private async Task<bool> LoadAsync(bool forceServerData = false)
        {
            try
            {
                var cacheService = DependencyService.Get<CRCCacheService>();

                if (!forceServerData)
                {
                    var cachedData = await cacheService.Get<MaSelectionInfo>(ServiceDescriptor.MA_SELECTION, ViewModelCancellationToken, true);
                    if (cachedData == null)
                        return false;

                    _currentMaSelection = cachedData;

                }
                else
                {
                    var maSelection = await cacheService.FetchAsync<MaSelectionInfo>(ServiceDescriptor.MA_SELECTION,ViewModelCancellationToken, false);

                    // && binds tighter than ||, so either null data or data equal to the current
                    // set leaves the list untouched.
                    if (maSelection == null || _currentMaSelection != null && _currentMaSelection.IsEqualWith(maSelection))
                        return false;

                    _currentMaSelection = maSelection;
                }

                //Construction de Group 
                var listArticles = new ObservableCollection<Group>();

                // All featured articles share one title, which falls back to the default resource
                // text when the payload has none.
                var titrePhare = string.IsNullOrEmpty(_currentMaSelection.ProduitsPhares.Titre)
                    ? TextResources.Selection_General_TitrePhare
                    : _currentMaSelection.ProduitsPhares.Titre;

                if (_currentMaSelection.ProduitsPhares.HasArticles)
                {
                    var dicoSousGroupePhares = new System.Collections.Generic.Dictionary<string, SousGroupPhare>();

                    foreach (var phare in _currentMaSelection.ProduitsPhares.Articles)
                    {
                        phare.GoToArticleCommand = GoToArticleCommand;
                        phare.AddArticleToMemoCommand = AddArticleToMemoCommand;

                        phare.LibelleGroupCle = titrePhare;

                        // Groups are looked up by key among those already built, so articles with
                        // the same key end up in the one Group created when that key is first
                        // seen.
                        var groupKey = Group.GetGroupKey(phare);

                        var group = listArticles.FirstOrDefault(x => x.Key == groupKey);
                        if (group == null)
                        {
                            group = new Group(groupKey,titrePhare);
                            listArticles.Add(group);
                        }

                        var sousGroupPhareKey = SousGroupBase.GetSousGroupKey(phare);

                        // The dictionary spans all groups, so a repeated sub-group key reuses the
                        // SousGroupPhare created first, in whichever group that was.
                        dicoSousGroupePhares.TryGetValue(sousGroupPhareKey, out var sousGroupPhare);
                        if (sousGroupPhare == null)
                        {
                            sousGroupPhare = new SousGroupPhare(sousGroupPhareKey, new System.Collections.Generic.List<MaSelectionArticleBase>());
                            group.Add(sousGroupPhare);
                            dicoSousGroupePhares.Add(sousGroupPhareKey, sousGroupPhare);
                        }

                        sousGroupPhare.Items.Add(phare);
                    }
                }

                //tri par groupe des articles promo
                if (_currentMaSelection.ArticlesPromo?.Articles != null)
                {
                    var dicoArticles = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<MaSelectionArticleBase>>();
                    
                    // OrderBy is stable and the last call gives the primary key, so articles sort
                    // by Order1, then Order2, then Order3; for example (Order1 1, Order2 2) comes
                    // before (1, 3).
                    foreach (var article in _currentMaSelection.ArticlesPromo.Articles.OrderBy(x => x.Order3).OrderBy(x => x.Order2).OrderBy(x => x.Order1))
                    {
                        article.GoToArticleCommand = GoToArticleCommand;
                        article.AddArticleToMemoCommand = AddArticleToMemoCommand;

                        // The raw code becomes a display title; any code other than the three
                        // known ones gives an empty title.
                        article.LibelleGroupCle = GetLibelle(article._libelleGroupCle);

                        var groupKey = Group.GetGroupKey(article);
                        var group = listArticles.FirstOrDefault(x => x.Key == groupKey);
                        if (group == null)
                        {
                            group = new Group(Group.GetGroupKey(article), article.LibelleGroupCle);
                            listArticles.Add(group);
                        }

                        // Promo articles are only collected into buckets here; their sub-groups
                        // are built after the loop, once the size of each bucket is known.
                        var sousGroupKey = SousGroupBase.GetSousGroupKey(article);
                        if (!dicoArticles.ContainsKey(sousGroupKey))
                        {
                            dicoArticles.Add(sousGroupKey, new System.Collections.Generic.List<MaSelectionArticleBase>());
                        }

                        dicoArticles[sousGroupKey].Add(article);
                    }

                    foreach (var articles in dicoArticles)
                    {
                        var groupKey = Group.GetGroupKey(articles.Value.First());
                        // The loop above created a group for the key of every collected article,
                        // so First finds one here.
                        var group = listArticles.First(x => x.Key == groupKey);

                        // A bucket of one article becomes a SousGroupSingle and a larger bucket
                        // becomes a SousGroupMultiple; SelectionDataTemplateSelector picks the
                        // cell from that type.
                        if (articles.Value.Count == 1)
                        {
                            var article = articles.Value.First();
                            group.Add( new SousGroupSingle(article));
                        }
                        else
                        {
                            var listArticle = articles.Value;
                            var sousGroupKey = SousGroupBase.GetSousGroupKey(articles.Value.First());
                            group.Add(new SousGroupMultiple(sousGroupKey, listArticle));
                        }
                    }

                }

                // The bound collection is updated on the UI thread. HasArticles is raised by hand
                // because it is computed from ListArticles. NoData stays false while offline, so
                // an empty list without network is not flagged as having no data.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    ListArticles.Clear();

                    foreach (var group in listArticles)
                    {
                        ListArticles.Add(group);
                    }

                    RaisePropertyChanged(nameof(HasArticles));

                    NoData = !ListArticles.Any() && IsNetworkConnected;
                });



            }
            catch (Exception)
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    // After a failure, NoData is set only if a load had already completed, nothing
                    // is shown and the network is up.
                    NoData = IsLoaded && ListArticles.Count == 0 && IsNetworkConnected;
                });
            }




            return forceServerData || (!forceServerData && ListArticles != null);
        }
        
        private string GetLibelle(string sCode)
        {
            // ToUpper makes the match case-insensitive, so "achat" and "Achat" both map to
            // Selection_General_TitreAchat.
            switch (sCode.ToUpper())
            {
                case "ACHAT":
                    return TextResources.Selection_General_TitreAchat;
                case "DECOUVRIR":
                    return TextResources.Selection_General_TitreDecouvrir;
                case "TOP":
                    return TextResources.Selection_General_TitreTop;
                default:
                    return String.Empty;
            }
        }

        #endregion [Private]

        #region [Override]

        public override Task<bool> LoadDataFromCache()
        {
            return LoadAsync();
        }

        public override Task<bool> LoadDataFromServer()
        {
            return LoadAsync(true);
        }


        #endregion [Override]

        #region[Other]

        public bool NoData
        {
            get { return _noData; }
            set { Set(()=> NoData,ref _noData, value); }
        }

        private void HasValidatedOptin()
        {
            // Sets the opt-in flag on the in-memory current account, then starts a server reload
            // without waiting for it.
            var account = App.AppContext.CurrentAccount;
            account.OptinCom = true;

            //nous devons récupérer les nouvelles offres personnlisée
            LoadAsync(true).FireAndForget();
        }

        /// <summary>
        /// Ajout un Article à la LDC
        /// </summary>
        private async Task AddArticleToMemoAsync(MaSelectionArticleBase article)
        {
            // The metadata carries the "Ma sélection" origin label, the article's EAN and the
            // current store's name.
            var tags = new ExpMemoMetadata("Ma sélection", 0, article.Ean, DateTime.MinValue,
                App.AppContext.CurrentMagasin.Name);

            await ListeMemoManager.Shared.AddAsync(article.Designation, article.Ean, null, tags);
            ThreadHelper.InvokeOnUIThread(() =>
            {
                // This is set only after AddAsync completes, and on the UI thread because the cell
                // binds to it; if the add throws, the flag is not set.
                article.AddedToMemo = true;
            });
        }

        /// <summary>
        /// True only when at least one group was built.
        /// </summary>
        public bool HasArticles => ListArticles != null && ListArticles.Any();
        #endregion[Other]
    }
}
