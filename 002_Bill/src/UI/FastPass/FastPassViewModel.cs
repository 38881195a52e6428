/*
 * On appearing, it shows the current store name and, when online, marks the page as loading and
 * sets URL to the encoded fast pass request address. PageLoadedCmd, run by the view after its web
 * view navigates, switches the flags to loaded. Offline, it flags missing data and broadcasts a
 * no-connection warning instead.
 */
using System.Threading.Tasks;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.FastPass
{
  public class FastPassViewModel : ViewModelExtended
  {
    private string _url;
    private string _magasin;
    public Command PageLoadedCmd { get; set; }

    public string Magasin
    {
      get => _magasin;
      private set => Set(() => Magasin, ref _magasin, value);
    }

    public string URL
    {
      get => _url;
      set => Set(() => URL, ref _url, value);
    }

    public FastPassViewModel() : base(StatisticsInfo.Modules.None, Bill.Services.NorlavexService.TrackView.None)
    {
      PageLoadedCmd = new Command(PageLoaded);
    }

    private void PageLoaded(object obj)
    {
      IsLoaded = true;
      IsLoading = false;
    }

    public override async Task OnAppearingAsync()
    {
      // With no current store, Magasin keeps its previous value.
      if (App.AppContext.CurrentMagasin != null)
        Magasin = App.AppContext.CurrentMagasin.Name;

      if (IsNetworkConnected)
      {
        // The flags are reset before the await, so each appearance shows loading until the new
        // page reports back.
        IsLoaded = false;
        IsLoading = true;
        NoConnectionNoData = false;
        URL = UrlHelper.UrlEncode(await ServiceDescriptor.FASTPASS.GetRequestUrl());
      }
      else
      {
        NoConnectionNoData = true;
        Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion,
                                                        DisplayStatusMessage.Severity.Warning));
      }
    }
  }
}
