/*
 * One queue from the FILES list of FilesAndTicketResponse, with id, name, open flag, integer
 * PROCHAIN_CRENEAU minutes, people count and type id. It implements IFileAttenteItem alongside
 * TicketFileAttente. It raises PropertyChanged only for its display string.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Bill.Models.FileAttente
{
    public class RayonFileAttente : INotifyPropertyChanged, IFileAttenteItem
    {
        private string _remainingMinutes;

        [JsonProperty("ID")]
        public string IdFile { get; set; }

        [JsonProperty("NOM")]
        public string Name { get; set; }

        [JsonProperty("EST_OUVERTE")]
        public bool IsOpen { get; set; }

        [JsonProperty("PROCHAIN_CRENEAU")]
        public int RemainingMinutes { get; set; }

        /// <summary>
        /// Display text kept apart from the integer RemainingMinutes and not read from JSON. The
        /// event fires only when the string value actually changes.
        /// </summary>
        [JsonIgnore]
        public string RemainingMinutesDisplay
        {
            get
            {
                return _remainingMinutes;
            }
            set
            {
                if (_remainingMinutes != value)
                {
                    _remainingMinutes = value;
                    OnPropertyChanged("RemainingMinutesDisplay");
                }
            }
        }

        [JsonProperty("NOMBRE_PERSONNES")]
        public int PeopleCount { get; set; }

        [JsonProperty("ID_TYPE_RDV")]
        public string IdType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Always false here, whereas TicketFileAttente derives the same member from its Status.
        /// </summary>
        public bool IsStatusCancel { get { return false; } }
    }
}
