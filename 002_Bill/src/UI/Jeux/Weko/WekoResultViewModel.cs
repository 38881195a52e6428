/*
 * Loads the list of past draws, first from the cache and then from the server, as set by the base
 * class loading mode. It exposes the list and an empty flag for binding, and opens the detail page
 * of a tapped draw. The cached list is kept so that a server response that compares equal to it is
 * not applied again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Extensions;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.ViewModels;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Weko
{
	public class WekoResultViewModel : ViewModelCacheAware
	{
		#region Private variables
		private List<WekoHistory> _results;
		private bool _hasNoResult;
		private List<WekoHistory> _oldweko;
		#endregion

		#region Xamarin Properties
		/// <summary>
		/// Each read of this property creates a new Command instance.
		/// </summary>
		public Command<WekoHistory> ShowResultDetailsCommand => new Command<WekoHistory>(ShowResult);
		public bool HasNoResult
		{
			get => _hasNoResult;
			private set => Set(() => HasNoResult, ref _hasNoResult, value);
		}
		public List<WekoHistory> Results
		{
			get => _results;
			set => Set(() => Results, ref _results, value);
		}
		#endregion

		#region Constructor
		public WekoResultViewModel()
			: base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Weko, TrackView.None)
		{
		}
		#endregion

		#region Override
		public override Task<bool> LoadDataFromCache() => LoadData();
		public override Task<bool> LoadDataFromServer() => LoadData(true);
		#endregion

		#region Private methods
		private async Task<bool> LoadData(bool forceServerData = false)
		{
			var serverManager = DependencyService.Get<CRCCacheService>();
			List<WekoHistory> list;
			if (!forceServerData)
			{
				list = await serverManager.Get<List<WekoHistory>>(ServiceDescriptor.GET_WEKOHISTORY, ViewModelCancellationToken, true);
				if (list == null)
					return false;
				// Keeps the cached list so the later server load can compare against it.
				_oldweko = list;
			}
			else
			{
				list = await serverManager.FetchAsync<List<WekoHistory>>(ServiceDescriptor.GET_WEKOHISTORY, ViewModelCancellationToken, false, false);
				// Returns false without touching Results when the server gives nothing, or gives a
				// list that IsEqualWith reports as equal to the cached one.
				if (list == null || (_oldweko != null && _oldweko.IsEqualWith(list)))
					return false;
			}

			Results = list;
			// An empty list sets HasNoResult to true.
			HasNoResult = !Results.Any();
			// Both paths reach here only with a non-null list, so the result is true either way.
			return (forceServerData) ? true : (Results != null);
		}

		private void ShowResult(WekoHistory value)
		{
			var resultVm = new WekoResultDetailViewModel();
			// The detail view model receives the draw's id as a string parameter under the key
			// "id".
			resultVm.AddParameter("id", value.Id.ToString());
			NavigationService.PushViewFromTabControl(resultVm);
		}
		#endregion
	}
}
