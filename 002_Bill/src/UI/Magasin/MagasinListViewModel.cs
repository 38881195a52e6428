using System.Linq;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Models.Magasin;
using Bill.Tools.Framework;
using Bill.UI.OnBoarding;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.Magasin
{
    /// <summary>
    /// The store tab's "change store" list (link "magasinliste"): the same search and nearest
    /// stores as onboarding's store choice, but a chosen store replaces the current one in place;
    /// MagasinViewModel then rebuilds the store tab on CurrentMagasinUpdatedMsg.
    /// </summary>
    public class MagasinListViewModel : OnBoardingSelectMagasinViewModel
    {
        public Command GoToMapCommand => new Command(() => NavigationService.PushViewFromTabControl<MagasinListMapViewModel>());

        protected override async Task ChangeCurrentMagasin(MagasinSearchResult magasin)
        {
            if (magasin == null || IsLoading)
                return;

            // Choosing the store already current only goes back to it.
            if (App.AppContext.CurrentMagasin?.Id == magasin.Id)
            {
                NavigationService.PopViewFromTabControl();
                return;
            }

            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayMsg(true) { Message = TextResources.Magasin_PopUp_PasInternet });
                return;
            }

            IsLoading = true;
            if (!await App.AppContext.UpdateMagasin(magasin.Id))
                Messenger.Default.Send(new DisplayMsg(true) { Message = TextResources.Magasin_PopUp_PasInternet });
            // Opened by a link away from the store tab, no store page lies under the list to close it.
            else if (!NavigationService.GetTabControlStack().Any(view => view.BindingContext is MagasinViewModel))
                NavigationService.PopViewFromTabControl();
            ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
        }
    }
}
