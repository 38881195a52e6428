/*
 * Runs the Pass Jeunes incitation popin, whose single command closes the popin and opens the
 * document selection flow.
 */
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Models.Compte.PassJeunes;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.UI.Compte.PassJeunes
{
	public class PassJeunesIncitationViewModel : ViewModelExtended
	{
		#region Commands

		public Command GoToPassJeunesEnrollementCommand => new CommandAsync(GoToPassJeunesEnrollementAsync);

		#endregion

		public PassJeunesIncitationViewModel() : base(StatisticsInfo.Modules.PassJeunes, TrackView.None)
		{
		}

		Task GoToPassJeunesEnrollementAsync()
		{
			// The popin is closed first, then SelectionDocumentViewModel opens modally inside a
			// new navigation page; only the modal push task is returned and awaited.
			DependencyService.Get<NavigationService>().PopPopin();
			return DependencyService.Get<NavigationService>().PushModal<SelectionDocumentViewModel>(createNavigationPage: true);

		}
	}
}
