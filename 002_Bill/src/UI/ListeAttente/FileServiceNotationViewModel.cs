/*
 * Collects a rating and an optional comment for a waiting-queue service in a popup wizard. Picking
 * a note enables Next; a note above 3 submits at once, while a lower one moves the wizard to its
 * next step. Finishing posts the note with Comment when a note was picked, then closes the popup.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Extensions;
using Bill.Models.FileAttente;
using Bill.Services;
using Bill.Tools.Framework;
using Bill.UI.ListeAttente;
using Xamarin.Forms;

namespace Bill.UI.ListeAttente
{
	public class FileServiceNotationViewModel : ViewModelExtended
	{
		public Command NextCommand  { get; private set; }
		public Command FinishCommand => new CommandAsync(this.FinishExectuion);
		public Command<int> NoteCheckedCommand { get; private set; }
		
		
		private int? _currentNote;
		private int _wizardStep;
		
		
		
		public string Comment { get; set; }
		public int WizardStep 
		{
			get => _wizardStep;
			set => this.Set(() => this.WizardStep, ref _wizardStep, value);
		}
		
		public FileServiceNotationViewModel() : base(Services.Statistics.StatisticsInfo.Modules.FileAttente, NorlavexService.TrackView.FileAttente)
		{
			{
				this.NextCommand = new Command(this.NextExecution, this.CanExecuteNextCommand);
				this.NoteCheckedCommand = new Command<int>(this.NoteChecked);
			}
		}
		
		private void NoteChecked(int note)
		{
			_currentNote = note;
			// Without this, Next would keep the disabled state it had before any note was picked,
			// because CanExecuteNextCommand is only asked again on this call.
			this.NextCommand.ChangeCanExecute();
		}
		
		private bool CanExecuteNextCommand()
		{
			return _currentNote.HasValue;
		}
		
		
		private void NextExecution()
		{
			// A note of 4 or 5 submits and tags the event right away, while 3 or below advances
			// WizardStep by one. Next cannot run without a note, so the null case never reaches
			// here.
			if (_currentNote > 3)
			{
				this.FinishExectuion().FireAndForget();										
				DependencyService.Get<NorlavexService>().TagEvent(NorlavexService.TrackEvent.FileAttenteBonneNote);
				return;
			}
			
			this.WizardStep++;
		}
		
		private async Task FinishExectuion()
		{
			// With no note nothing is posted, but the popup still closes.
			if (_currentNote.HasValue)
			{
				var requestBody = new FileEvaluateServicePayload()
				{
					Note = _currentNote.Value,
					Comment = this.Comment
				};

				await DependencyService.Get<HttpService>().Post<Services.Http.GenericResponse>(Models.Services.ServiceDescriptor.EVALUER_FILE_ATTENTE_SERVICE, requestBody);
			}

			NavigationService.PopPopin();
		}
		
	}
	
}
