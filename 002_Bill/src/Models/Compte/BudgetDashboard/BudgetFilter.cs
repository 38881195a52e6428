/*
 * One selectable budget filter from the dashboard configuration. Setting IsSelected switches
 * BorderColor and Picture between the server's active colour and picture and a disabled colour
 * from the app resources, then notifies both properties.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Bill.Models.Compte.BudgetDashboard
{
    public class BudgetFilter : INotifyPropertyChanged
    {

        private bool _isSelected;
        [JsonProperty("PICTOGRAMME")]
        public string ActivePicture { get; set; }
        [JsonProperty("PICTOGRAMME_INACTIF")]
        public string InactivePicture { get; set; }
        [JsonProperty("COULEUR")]
        public string Color { get; set; }
        [JsonProperty("LIBELLE")]
        public string Label { get; set; }
        [JsonProperty("ID")]
        public int Id { get; set; }

        /// <summary>
        /// The field initializer reads Application.Current.Resources on every construction, so a
        /// filter can only be built once the application and this resource key exist.
        /// </summary>
        private Xamarin.Forms.Color _defaultColor = (Xamarin.Forms.Color)Application.Current.Resources["TormeliaDisabledColor"];

        public Xamarin.Forms.Color BorderColor { get; set; }
        public string Picture { get; set; }


        public BudgetFilter() {
            // This runs before Json.NET fills the pictures, so Picture starts as null. IsSelected
            // has to be set again after deserialization to pick up InactivePicture.
            IsSelected = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected {
            get => _isSelected;

            set {
                if (!value) {
                    BorderColor = _defaultColor;
                    Picture = InactivePicture;
                } else {
                    BorderColor = Xamarin.Forms.Color.FromHex(Color);
                    Picture = ActivePicture;
                }
                // The notifications fire before _isSelected changes, so a handler that reads
                // IsSelected still sees the old value. IsSelected itself is never notified.
                OnPropertyChanged(nameof(BorderColor));
                OnPropertyChanged(nameof(Picture));
                _isSelected = value;
            }
        }

        public void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
