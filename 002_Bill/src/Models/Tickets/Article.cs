using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// An item of a receipt; NotBilled, IsSelected and ItemTextWithQuantity are the selection
    /// screen's own.
    /// </summary>
    public class Article : ObservableObject
    {
        private bool _isSelected;

        public string ItemId { get; set; }

        public string ItemText { get; set; }

        public int ItemQuantity { get; set; }

        public decimal ItemPrice { get; set; }

        [JsonIgnore]
        public bool NotBilled { get; set; }

        [JsonIgnore]
        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }

        [JsonIgnore]
        public string ItemTextWithQuantity { get; set; }
    }
}
