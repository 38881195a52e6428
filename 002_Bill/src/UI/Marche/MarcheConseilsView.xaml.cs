/*
 * Pairs a content view that only loads its XAML with a view model listing advice entries from
 * cached market data. The view model starts loading on construction. It fills AdviceList from the
 * cache service's market object and toggles IsLoading and IsLoaded on the UI thread. Refreshing
 * hands off to the parent view model's command, and selecting an entry clears the selection and
 * opens its URL.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using Bill.Controls.Images;
using Bill.Models.Marche;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools.Framework;

using FFImageLoading;
using FFImageLoading.Cache;

using GalaSoft.MvvmLight.Helpers;

using Microcharts;

using Xamarin.Essentials;
using Xamarin.Forms;

using SkiaSharp.Views.Forms;

namespace Bill.UI.Marche
{
    public partial class MarcheConseilsView : ContentView
    {
        public MarcheConseilsView ()
        {
            InitializeComponent ();
        }
    }

    public class MarcheConseilsViewModel : ViewModelExtended
    {
        private MarcheMainViewModel _parentViewModel;
        public ObservableCollection<Conseil> AdviceList { get; set; }
        public Command RefreshCommand
        {
            get
            {
                // Builds a new Command on every read, so each binding that reads this property
                // gets its own instance.
                return new Command(this.RefreshData);
            }
        }

        public MarcheConseilsViewModel(MarcheMainViewModel parentViewModel) : base(StatisticsInfo.Modules.Market, NorlavexService.TrackView.None)
        {
            _parentViewModel = parentViewModel;
            AdviceList = new ObservableCollection<Conseil>();
            // Not awaited, so the constructor returns before AdviceList is filled.
            LoadAsync().FireAndForget();
        }

        private void RefreshData()
        {
            _parentViewModel.RefreshCommand.Execute(null);
            // Clears the refresh spinner on the UI thread as soon as the parent's command call
            // returns.
            ThreadHelper.InvokeOnUIThread(() => IsRefreshing = false);
        }

        private Conseil selectedAdvice;
        
        public Conseil SelectedAdvice
        {
            get { return selectedAdvice; }
            set
            {
                // Set returns true only when the value changed, so setting null here re-enters
                // this setter. The null check stops that second pass, and the tapped value still
                // reaches OpenURL.
                if (Set(() => SelectedAdvice, ref selectedAdvice, value) && SelectedAdvice != null)
                {
                    SelectedAdvice = null;
                    //Deselect item to avoid bugs
                    OpenURL(value);
                }
            }
        }
        
        private void OpenURL(Conseil advice)
        {
            try
            {
                NavigationService.OpenWebUrl(advice.Url, advice.Libelle, advice.OpenInWebView);
            }
            catch(Exception e)
            {
                Bill.Core.Logger.WriteLog($"Error while opening url {advice?.Url} : {e}");
            }
        }
        
        public async Task LoadAsync()
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsLoading = true;
                IsLoaded = false;
            });

            try
            {
                var cacheService = Xamarin.Forms.DependencyService.Get<CRCCacheService>();
                var marche = await cacheService.GetOrFetchAsync<Bill.Models.Marche.Marche>(ServiceDescriptor.LE_MARCHE, ViewModelCancellationToken);

                if (marche != null && marche.Advice != null)
                {
                    // Clearing before adding keeps repeated loads from duplicating entries; when
                    // the market or its Advice list is null, the previous entries stay.
                    AdviceList.Clear();
                    foreach (var item in marche.Advice)
                        AdviceList.Add(item);
                }
            }
            finally
            {
                // Runs in finally so the loading flags are reset even when the fetch throws.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;
                });
            }
        }
    }
}
