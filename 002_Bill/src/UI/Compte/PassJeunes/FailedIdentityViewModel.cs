/*
 * Backs the screen shown after a failed identity upload. It reads the failure status from the
 * navigation parameters and reports whether it is the reading-error case. It also offers a retry
 * command that pops back within the navigation page and a close command that pops the modal.
 */
using Bill.Core;
using Bill.Models.Compte.PassJeunes;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using System.Linq;
using System.Threading.Tasks;
using static Bill.Models.Compte.PassJeunes.UploadIdentityResponse;
using Xamarin.Forms;

namespace Bill.UI.Compte.PassJeunes
{
	public class FailedIdentityViewModel : ViewModelExtended
	{
		internal const string ResultCase = nameof(ResultCase);
		private UploadIdentityResponseStatus _failedCase;

		public CommandAsync RetryCommand => new CommandAsync(Retry);
		public Command CloseModalCommand => new Command(CloseModal);

		public UploadIdentityResponseStatus FailedCase
		{
			get => _failedCase;
			set
			{
				// IsErrorCase depends on FailedCase, so its change is announced only when Set
				// reports that FailedCase changed.
				if (Set(() => FailedCase, ref _failedCase, value))
				{
					RaisePropertyChanged(nameof(IsErrorCase));
				}
			}
		}

		public bool IsErrorCase => FailedCase == UploadIdentityResponseStatus.KOForReading;

		public FailedIdentityViewModel()
			: base(StatisticsInfo.Modules.PassJeunes, TrackView.None)
		{

		}

		internal override void OnParameterSet(string key, string value)
		{
			base.OnParameterSet(key, value);
			// Searches all Parameters for ResultCase rather than using key and value, so
			// FailedCase is kept when that entry is missing or is not a valid status.
			if (System.Enum.TryParse(Parameters?.FirstOrDefault(parameter => parameter.Key == ResultCase)?.Value, out UploadIdentityResponseStatus status))
			{
				FailedCase = status;
			}
		}

		private async Task Retry()
		{
			await NavigationService.PopBackInNavigationPage();
		}

		private void CloseModal()
		{
			NavigationService.PopModal(false, true, null);
		}
	}
}
