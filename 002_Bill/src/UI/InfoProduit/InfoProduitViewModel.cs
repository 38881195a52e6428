/*
 * Backs the product information screen, which shows either a product looked up by its EAN or a
 * promotion product fetched by id. Navigation parameters passed through AddParameter decide the
 * source: they set ServiceOriginId, Ean and PromotionProductId, which must be in place before
 * OnAppearingAsync calls LoadAsync. LoadAsync fetches the product and stores it in InfoProduit and
 * in the typed InfoProduitDetails or InfoProduitProspectus property. Their setters, together with
 * the code after the fetch, derive the visibility flags the view binds to. Audio products become
 * per-disk track groups, and the selected track drives the previous and next actions. Commands add
 * the product to the memo list through ListeMemoManager, open the memo tab, go back to the scan,
 * or play a video.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.InfoProduit;
using Bill.Models.Liste;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.TabControl;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;
using Bill.Core.Collections;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
	public class InfoProduitViewModel : ViewModelExtended
	{
		/// <summary>
		/// Keys read by AddParameter. The ScreenOriginKey value must be a name of
		/// InfoProduitTagOrigin, because it goes through Enum.Parse, which throws on unknown names.
		/// </summary>
		internal const string EanKey = "ean";
		internal const string PromotionProductIdKey = "promotionproduitid";
		internal const string ScreenOriginKey = "ecranorigine";

		/// <summary>
		/// These commands are expression-bodied, so each read builds a new command object.
		/// PlayVideoCommand, by contrast, is created once in the constructor.
		/// </summary>
		public Command RefreshCommand => new CommandAsync(RefreshAsync);

		public CommandAsync AddProductToMemoCommand => new CommandAsync(AddToMemoAsync);

		public Command GoToMemoCommand => new Command(GoToMemo);

		public Command ReScanCommand => new Command(GotoScanScreen);

		public Command PlayVideoCommand { get; private set; }

		public string ServiceOriginId { get; private set; }
		public string Ean { get; private set; }
		public long PromotionProductId { get; private set; }

		public List<DiskAudio> DisksItems
		{
			get => _disksItems;
			set => Set(() => DisksItems, ref _disksItems, value);
		}

		public AudioItem SelectedAudioItem
		{
			get => _selectedAudioItem;
			set
			{
				// AudioItemSelected runs only when the value actually changes, so reselecting the
				// same track keeps the current previous and next actions.
				if (Set(() => SelectedAudioItem, ref _selectedAudioItem, value))
				{
					AudioItemSelected(_selectedAudioItem);
				}
			}
		}

		public Action PreviousMusicAction
		{
			get => _previousMusicAction;
			set => Set(() => PreviousMusicAction, ref _previousMusicAction, value);
		}

		public Action NextMusicAction
		{
			get => _nextMusicAction;
			set => Set(() => NextMusicAction, ref _nextMusicAction, value);
		}

		private Action _previousMusicAction;
		private Action _nextMusicAction;

		private bool _showPhotoCarousel = true;

		public bool ShowPhotoCarousel
		{
			get => _showPhotoCarousel;
			private set => Set(() => ShowPhotoCarousel, ref _showPhotoCarousel, value);
		}

		public IInfoProduitCommon InfoProduit
		{
			get
			{
				// Never returns null. Until something is assigned, readers get a new empty
				// InfoProduitProspectus while the field itself stays null.
				if (_infoProduit == null)
				{
					return new InfoProduitProspectus();
				}

				return _infoProduit;
			}
			set => Set(() => InfoProduit, ref _infoProduit, value);
		}

		public InfoProduitProspectus InfoProduitProspectus
		{
			get => _infoProduitProspectus;
			set
			{
				// Also copies the validity text so the view can bind to it directly; assigning
				// null clears both the flag and the text.
				if (Set(() => InfoProduitProspectus, ref _infoProduitProspectus, value))
				{
					HasProspectuInfos = _infoProduitProspectus != null;
					ProductValidity = value?.ProductValidity;
				}
			}
		}

		public InfoProduitDetails InfoProduitDetails
		{
			get => _infoProduitDetails;
			set
			{
				// The derived flags are recalculated only when a different instance is assigned.
				if (Set(() => InfoProduitDetails, ref _infoProduitDetails, value))
				{
					HasEan = !string.IsNullOrEmpty(_infoProduitDetails.Ean);
					HasAudioContent = InfoProduitDetails != null && InfoProduitDetails.IsAudio;
					HasVideoContent = InfoProduitDetails != null && InfoProduitDetails.IsVideo;
				}
			}
		}

		public string ProductValidity
		{
			get => _productValidity;
			set => Set(() => ProductValidity, ref _productValidity, value);
		}

		public int Position
		{
			get => _position;
			set => Set(() => Position, ref _position, value);
		}

		public bool EnableCarouselSwiping
		{
			get => _enableCarouselSwiping;
			set => Set(() => EnableCarouselSwiping, ref _enableCarouselSwiping, value);
		}

		public bool HasBackButton
		{
			get => _hasBackButton;
			set => Set(() => HasBackButton, ref _hasBackButton, value);
		}

		public bool HasScanButton
		{
			get => _hasScanButton;
			set => Set(() => HasScanButton, ref _hasScanButton, value);
		}

		public bool HasProspectuInfos
		{
			get => _hasProspectusInfos;
			set => Set(() => HasProspectuInfos, ref _hasProspectusInfos, value);
		}

		public bool HasEan
		{
			get => _hasEan;
			set => Set(() => HasEan, ref _hasEan, value);
		}

		public bool HasAudioContent
		{
			// The stored flag is masked while App.AppContext.IsMc18 is true, so audio stays hidden
			// in that mode whatever the product holds.
			get => _hasAudioContent && !App.AppContext.IsMc18;
			set => Set(() => HasAudioContent, ref _hasAudioContent, value);
		}

		public bool HasVideoContent
		{
			get => _hasVideoContent && !App.AppContext.IsMc18;
			set => Set(() => HasVideoContent, ref _hasVideoContent, value);
		}

		public bool IsListenable
		{
			get => _isListenable;
			set => Set(() => IsListenable, ref _isListenable, value);
		}

		public bool IsVideoPlayable
		{
			get => _isVideoPlayable;
			set => Set(() => IsVideoPlayable, ref _isVideoPlayable, value);
		}

		public bool IsProductDescVisible
		{
			get => _isProductDescVisible;
			set => Set(() => IsProductDescVisible, ref _isProductDescVisible, value);
		}

		public bool IsAddProductDescVisible
		{
			get => _isAddProductDescVisible;
			set => Set(() => IsAddProductDescVisible, ref _isAddProductDescVisible, value);
		}

		public bool HasUnitPrice
		{
			get => _hasUnitPrice;
			set => Set(() => HasUnitPrice, ref _hasUnitPrice, value);
		}

		public bool HasProductPackaging
		{
			get => _hasProductPackaging;
			set => Set(() => HasProductPackaging, ref _hasProductPackaging, value);
		}

		public bool AddedToMemo
		{
			get => _addedToMemo;
			set => Set(() => AddedToMemo, ref _addedToMemo, value);
		}

		private int _position;
		private bool _enableCarouselSwiping;
		private InfoProduitProspectus _infoProduitProspectus;
		private bool _isProductDescVisible;
		private bool _isAddProductDescVisible;
		private bool _hasUnitPrice;
		private bool _hasProductPackaging;
		private bool _hasProspectusInfos;
		private bool _hasEan;
		private IInfoProduitCommon _infoProduit;
		private InfoProduitDetails _infoProduitDetails;
		private bool _hasBackButton;
		private bool _hasScanButton;
		private AudioItem _selectedAudioItem;
		private bool _hasAudioContent;
		private bool _isListenable;
		private bool _hasVideoContent;
		private bool _isVideoPlayable;
		private List<DiskAudio> _disksItems;
		private InfoProduitTagOrigin _infoProduitTagOrigin;
		private bool _addedToMemo;
		private string _productValidity;
		/// <summary>
		/// Preview length given to each track when the product's audio is listenable;
		/// ProcessInfoProductDetails uses 0 otherwise.
		/// </summary>
		private const int AudioSecondsLength = 30;

		public InfoProduitViewModel() : base(StatisticsInfo.Modules.InfoProduct, NorlavexService.TrackView.None)
		{
			PlayVideoCommand = new Command(GotoVideoScreen);

			HasBackButton = true;
		}

		/// <summary>
		/// Raises IsRefreshing for the refresh gesture and clears it on the main thread after
		/// LoadAsync completes, including after an early return.
		/// </summary>
		private async Task RefreshAsync()
		{
			IsRefreshing = true;
			await LoadAsync();

			Device.BeginInvokeOnMainThread(() =>
			{
				IsRefreshing = false;
			});
		}

		/// <summary>
		/// Called once per incoming parameter, and it re-scans all stored Parameters each time. As
		/// a result, an ean parameter takes precedence over a promotion id whichever of the two
		/// arrives first.
		/// </summary>
		internal override void AddParameter(string key, string value)
		{
			base.AddParameter(key, value);

			if (key == ScreenOriginKey)
			{
				// Returns early because the origin key never decides the data source.
				_infoProduitTagOrigin = (InfoProduitTagOrigin) Enum.Parse(typeof(InfoProduitTagOrigin), value);
				return;
			}
			
			// Scan Info produit ?
			var paramEan = Parameters.FirstOrDefault(parameter => parameter.Key == EanKey);
			if (paramEan != null)
			{
				ServiceOriginId = "Info produit";
				Ean = paramEan.Value;

				return;
			}

			// Scan Prospectus ?
			var paramPromotionId = Parameters.FirstOrDefault(parameter => parameter.Key == PromotionProductIdKey);
			if (paramPromotionId != null)
			{
				ServiceOriginId = "Prospectus";

				// A value that fails to parse leaves productId at 0, and that 0 is then used as
				// the promotion id.
				long.TryParse(paramPromotionId.Value, out var productId);

				PromotionProductId = productId;
			}
		}

		public override Task OnAppearingAsync()
		{
			return LoadAsync();
		}

		/// <summary>
		/// The loading flags are set and cleared through the main thread. The finally block clears
		/// them even when the fetch fails or returns early.
		/// </summary>
		private async Task LoadAsync()
		{
			try
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					IsLoaded = false;
					IsLoading = true;
				});

				// Any origin other than "Info produit", including "Prospectus" and an unset
				// origin, fetches a promotion product by id.
				switch (ServiceOriginId)
				{
					case "Info produit":
						// Analyze reports back through callbacks. On success, the details are
						// stored only when the data is an InfoProduitDetails. On error, a popup
						// appears only when the network is connected; otherwise only the
						// NoConnectionNoData state is set.
						await DependencyService.Get<ScanService>().Analyze(Ean, "SAISIE", null, _infoProduitTagOrigin,
							(type, data) =>
							{
								if (data is InfoProduitDetails scanDataInfoProduct)
								{
									InfoProduit = scanDataInfoProduct;
									InfoProduitDetails = scanDataInfoProduct;

									ProcessInfoProductDetails(scanDataInfoProduct);
								}

								NoConnectionNoData = false;
							},
							scanErrorMessage =>
							{
								NoConnectionNoData = true;
								if (IsNetworkConnected)
								{
									MessageHelper.DisplayInformation(TextResources.Commun_PopUp_Oups, scanErrorMessage, null);
								}
							},
							ViewModelCancellationToken);
						break;
					default:
						var payload = new InfoProduitPayload
						{
							ProductId = PromotionProductId,
							Origin = _infoProduitTagOrigin
						};

						// The cache lookup uses a descriptor built from PROMOTIONS_INFOS_PRODUIT
						// and the id as text; the payload carries the id and the screen origin.
						var resultProspectus = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<InfoProduitProspectus>(new ServiceDescriptor(ServiceDescriptor.PROMOTIONS_INFOS_PRODUIT,PromotionProductId.ToString(),payload),ViewModelCancellationToken);

						// Returning here skips the flag updates below, but the finally block still
						// ends the loading state.
						if (resultProspectus == null)
						{
							NoConnectionNoData = true;
							return;
						}

						InfoProduit = resultProspectus;
						InfoProduitProspectus = resultProspectus;
						NoConnectionNoData = false;
						break;
				}

				// InfoProduit substitutes an empty prospectus for null, so this block also runs
				// after a scan that stored nothing, and then it reads that placeholder.
				if (InfoProduit != null)
				{
					HasUnitPrice = InfoProduit.OriginPrice != null && !string.IsNullOrWhiteSpace(InfoProduit.OriginPrice);

					// Only photos with Type_Image 0 feed the carousel. For types [0, 1, 0] the
					// carousel shows and, with two such photos, swiping is enabled; a single one
					// shows without swiping.
					ShowPhotoCarousel = InfoProduit.GeneralPhotos != null &&
					                    InfoProduit.GeneralPhotos.Any(x => x.Type_Image == 0);

					EnableCarouselSwiping = InfoProduit.GeneralPhotos != null &&
					                        InfoProduit.GeneralPhotos.Count(x => x.Type_Image == 0) > 1;
				}

				if (InfoProduitProspectus != null)
				{
					IsProductDescVisible = InfoProduitProspectus.ProductDesc != null &&
					                       !string.IsNullOrWhiteSpace(InfoProduitProspectus.ProductDesc);

					IsAddProductDescVisible = InfoProduitProspectus.AddProductDesc != null &&
					                          !string.IsNullOrWhiteSpace(InfoProduitProspectus.AddProductDesc);

					HasProductPackaging = InfoProduitProspectus.ProductPackaging != null &&
					                       !string.IsNullOrWhiteSpace(InfoProduitProspectus.ProductPackaging);
				}
			}
			finally
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					IsLoaded = true;
					IsLoading = false;
				});
			}
		}

		/// <summary>
		/// The origin decides the memo metadata, so the matching load must have completed. A
		/// "Prospectus" product stores its catalog expiration date, an "Info produit" product
		/// stores its EAN with no date, and any other origin uses the prospectus ExpirationDate.
		/// </summary>
		private async Task AddToMemoAsync()
		{
			DateTime? expirationDate;
			string ean = null;
			switch (ServiceOriginId)
			{
				case "Prospectus":
					expirationDate = InfoProduitProspectus.CatalogExpirationDate;
					break;
				case "Info produit":
					ean = InfoProduitDetails.Ean;
					expirationDate = null;
					break;
				default:
					expirationDate = InfoProduitProspectus.ExpirationDate;
					break;
			}

			var metadata = new ExpMemoMetadata(ServiceOriginId, PromotionProductId, ean, expirationDate, App.AppContext.CurrentMagasin.Name);
			var added = await ListeMemoManager.Shared.AddAsync(InfoProduit.Libelle, ean, PromotionProductId, metadata);

			// AddedToMemo changes only after a successful add, and it is set on the UI thread
			// because the await may resume on another thread.
			if (added)
			{
				ThreadHelper.InvokeOnUIThread(() =>
				{
					AddedToMemo = true;
				});
			}
		}

		private void GoToMemo()
		{
			// The message announces the memo tab before the tab control swaps in the memo view.
			Messenger.Default.Send(new CurrentTabPageChangedMsg {Tab = Tabs.Memo});

			NavigationService.ReplaceViewFromTabControl(Tabs.Memo, false);
		}

		private void GotoScanScreen()
		{
			NavigationService.PopViewFromTabControl();
		}

		private void GotoVideoScreen()
		{
			// Without a video URL the command does nothing.
			var url = InfoProduitDetails?.VideoContent?.Url;
			if (url == null) { return; }
			NavigationService.PushPopin(new InfoProduitVideoPlayerViewModel(url), false);
		}

		/// <summary>
		/// Audio products become DisksItems grouped by each track's Disk, keeping track order
		/// within each disk; video products only set IsVideoPlayable. Example: tracks on disks A,
		/// A, B give two groups, A numbered 1 and 2 and B numbered 1, and both have SingleDisk
		/// false.
		/// </summary>
		private void ProcessInfoProductDetails(InfoProduitDetails scanDataInfoProduct)
		{
			if (scanDataInfoProduct.IsAudio)
			{
				IsListenable = scanDataInfoProduct.AudioContent.IsListenable;

				var audios = scanDataInfoProduct.AudioContent.AudioTracks
					.Select(track => new AudioItem
					{
						Title = track.Title,
						Disk = track.Disk,
						Url = track.Url,
						DurationSeconds = IsListenable ? AudioSecondsLength : 0
					})
					.ToList();

				var userAudioByDisk = audios.GroupBy(aI => aI.Disk);

				// A second disk anywhere turns off SingleDisk for every group.
				var severalDisk = userAudioByDisk.Count() > 1;

				var disksItems = userAudioByDisk.Select(gAudioItem =>
					new DiskAudio(gAudioItem.ToList())
					{
						Disk = gAudioItem.Key,
						SingleDisk = !severalDisk
					}).ToList();

				foreach (var diskAudio in disksItems)
				{
					// Numbering restarts at 1 for each disk.
					var count = 1;
					foreach (var audioItem in diskAudio)
					{
						audioItem.Index = count++;
					}
				}

				DisksItems = disksItems;
			}
			else if (scanDataInfoProduct.IsVideo)
			{
				IsVideoPlayable = scanDataInfoProduct.VideoContent.IsPLayable;
			}
		}

		/// <summary>
		/// Flattens all disks in display order, so previous and next cross disk boundaries. The
		/// first track gets no previous action and the last gets no next action. Invoking an action
		/// sets SelectedAudioItem, which runs this method again for the new track; with three
		/// tracks, selecting the third leaves NextMusicAction null.
		/// </summary>
		private void AudioItemSelected(AudioItem selectedAudioItem)
		{
			var allAudioItems = DisksItems.SelectMany(disk => disk.ToList()).ToList();
			var index = allAudioItems.IndexOf(selectedAudioItem);
			
			PreviousMusicAction = index == 0 ? (Action)null : () => SelectedAudioItem = allAudioItems[index - 1];
			NextMusicAction = index == allAudioItems.Count - 1 ? (Action)null : () => SelectedAudioItem = allAudioItems[index + 1];
		}
	}

	public class AudioItem
	{
		public int Index { get; set; }
		public string Title { get; set; }
		public string Url { get; set; }
		public int DurationSeconds { get; set; }
		/// <summary>
		/// Shows "00:30" for the 30-second preview and an empty string when the duration is 0.
		/// </summary>
		public string DurationDisplay => DurationSeconds == 0 ? string.Empty : $"00:{DurationSeconds:00}";
		public string Disk { get; set; }
	}

	/// <summary>
	/// Holds one disk's tracks as an observable collection, along with the disk key and whether it
	/// is the only disk.
	/// </summary>
	public class DiskAudio : ObservableRangeCollection<AudioItem>
	{
		public string Disk { get; set; }
		public bool SingleDisk { get; set; }

		public DiskAudio(IEnumerable<AudioItem> audioItems) : base(audioItems)
		{
		}
	}
}
