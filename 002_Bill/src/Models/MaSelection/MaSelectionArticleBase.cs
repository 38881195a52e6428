/*
 * Shared base for promotional and featured articles. It holds the JSON fields common to both, plus
 * bindable state for the UI that is not serialized. AddedToMemo raises PropertyChanged so a bound
 * view can refresh, and the two commands are assigned from inside the assembly and take an article
 * as their parameter.
 */
using Bill.Models.Marche;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Bill.Extensions;

namespace Bill.Models.MaSelection
{
    public class MaSelectionArticleBase : INotifyPropertyChanged
    {
        #region Properties
        [JsonProperty("EAN")]
        public string Ean { get; set; }

        [JsonProperty("DESIGNATION")]
        public string Designation { get; set; }

        [JsonProperty("PRIX_NUMERIQUE")]
        public decimal Prix { get; set; }

        [JsonProperty("LST_STICKERS")]
        public List<string> Stickers { get; set; }

        [JsonProperty("URL_PHOTO")]
        public string UrlPhoto { get; set; }

        /// <summary>
        /// Not read from JSON; GetGroupKey reads it to build the group key for both article types.
        /// </summary>
        [JsonIgnore]
        public virtual string LibelleGroupCle { get; set; }

        /// <summary>
        /// First sticker URL, or an empty string when the list is null or has no entries.
        /// </summary>
        [JsonIgnore]
        public string UrlSticker => (Stickers != null && Stickers.Count != 0) ? Stickers[0] : string.Empty;

        [JsonIgnore]
        public Command<MaSelectionArticleBase> GoToArticleCommand { get; internal set; }

        [JsonIgnore]
        public Command<MaSelectionArticleBase> AddArticleToMemoCommand { get; internal set; } 

        bool _addedToMemo;
        [JsonIgnore]
        public bool AddedToMemo
        {
            get { return _addedToMemo; }
            set
            {
                // Raises PropertyChanged only on a real change, so setting the same value twice
                // notifies once.
                if (_addedToMemo != value)
                {
                    _addedToMemo = value;
                    OnPropertyChanged("AddedToMemo");
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the method returns without building event args.
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
