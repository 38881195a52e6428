/*
 * One ticket from the TICKETS list of FilesAndTicketResponse, with number, queue id and name,
 * remaining minutes and people, status and completion time. Two display strings notify bound views
 * when they change. Status checks and the minutes since completion are recomputed on every read
 * rather than stored.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Bill.Models.FileAttente
{
    public class TicketFileAttente : INotifyPropertyChanged, IFileAttenteItem
    {
        private string _remainingMinutesDisplay;
        private string _remainingPeopleFormatted;

        [JsonProperty("ID")]
        public string Id { get; set; }

        [JsonProperty("NUMERO")]
        public string Number { get; set; }

        [JsonProperty("ID_FILE")]
        public string IdFile { get; set; }

        [JsonProperty("NOM_FILE")]
        public string Name { get; set; }

        [JsonProperty("NB_MINUTES_RESTANTES")]
        public int RemainingMinutes { get; set; }

        [JsonProperty("NB_PERSONNES_RESTANTES")]
        public int RemainingPeople { get; set; }

        /// <summary>
        /// Formatted text kept beside the integer RemainingPeople. Strings compare by value, so
        /// setting the same text again raises no event.
        /// </summary>
        public string RemainingPeopleFormated
        {
            get
            {
                return _remainingPeopleFormatted;
            }
            set
            {
                if (_remainingPeopleFormatted != value)
                {
                    _remainingPeopleFormatted = value;
                    OnPropertyChanged(nameof(RemainingPeopleFormated));
                }
            }
        }

        [JsonIgnore]
        public string RemainingMinutesDisplay
        {
            get
            {
                return _remainingMinutesDisplay;
            }
            set
            {
                if (_remainingMinutesDisplay != value)
                {
                    _remainingMinutesDisplay = value;
                    OnPropertyChanged("RemainingMinutesDisplay");
                }
            }
        }

        [JsonProperty("STATUT")]
        public TicketStatus Status { get; set; }

        [JsonProperty("DATE_TERMINE")]
        public DateTime? DoneDate { get; set; }

        public int TotalMinuteDone
        {
            get
            {
                if (DoneDate.HasValue)
                {
                    // Minutes from DoneDate to the local now, rounded to nearest with ties to even
                    // by Convert.ToInt32: 90.4 gives 90 and 2.5 gives 2. Without a DoneDate the
                    // result is 0.
                    return Convert.ToInt32((DateTime.Now - DoneDate.Value).TotalMinutes);
                }
                else
                    return 0;
            }
        }

        public bool IsTicketCalled { get { return Status == TicketStatus.Called; } }
        public bool IsStatusCancel { get { return Status == TicketStatus.Finished; } }
        /// <summary>
        /// Compares the underlying integer of Status: values below 3 allow cancelling, and 3 or
        /// above do not. Renumbering TicketStatus changes this result.
        /// </summary>
        public bool CanCancelTicket { get { return (int)Status < 3; } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
