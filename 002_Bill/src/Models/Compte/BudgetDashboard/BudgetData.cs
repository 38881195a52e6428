/*
 * One category line of the budget dashboard, usable as a lazily loaded node of a hierarchic list.
 * The server sends one percentage and one amount per month in two parallel lists.
 * CurrentMonthIndex picks one position in both lists, and the display text, HasData and
 * IsExpandable all read that position. Children wrap ChildBudgetLines for the list control, and
 * Update refreshes a line in place from a newer copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bill.Controls.HierarchicList;
using Newtonsoft.Json;

namespace Bill.Models.Compte.BudgetDashboard
{
    public class BudgetData : HierarchicList.IHierarchicItemWithLazyLoading, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [JsonProperty("ID")]
        public int Id { get; set; }
        [JsonProperty("LIBELLE")]
        public string Label { get; set; }
        [JsonProperty("COULEUR")]
        public string Color { get; set; }
        [JsonProperty("LISTE_PCT")]
        public List<long> PercentageMonthValues { get; set; }
        [JsonProperty("LISTE_MONTANT")]
        public List<decimal> PriceMonthValues { get; set; }
        [JsonProperty("LISTE_CATEGORIES_SOUS_ENFANT", NullValueHandling = NullValueHandling.Ignore)]
        public List<BudgetData> ChildBudgetLines { get; set; }
        [JsonProperty("CONTIENT_SOUS_CATEGORIES")]
        public bool ContainsSubData { get; set; }
        [JsonIgnore]
        private int _currentMonthIndex;
        /// <summary>
        /// Changing the index notifies only the two percentage properties. HasData and IsExpandable
        /// also depend on it but raise nothing.
        /// </summary>
        [JsonIgnore]
        public int CurrentMonthIndex {
            get => _currentMonthIndex;
            set {
                if (_currentMonthIndex != value) {
                    _currentMonthIndex = value;
                    OnPropertyChanged(nameof(CurrentMonthPercentage));
                    OnPropertyChanged(nameof(CurrentMonthPercentageDisplay));
                }                
            }
        }
        /// <summary>
        /// The index must be within both month lists. An index equal to the count throws
        /// ArgumentOutOfRangeException, and a null list throws NullReferenceException.
        /// </summary>
        [JsonIgnore]
        public long CurrentMonthPercentage => PercentageMonthValues[CurrentMonthIndex];
        [JsonIgnore]
        public string CurrentMonthPercentageDisplay {
            get {
                var percentageText = "";
                var priceValue = PriceMonthValues[CurrentMonthIndex];
                var percentage = CurrentMonthPercentage;
                
                // A nonzero amount that rounds to 0 percent shows as "<1%", so it is not mistaken
                // for no spending. Example: 0 percent with 12.50 gives "<1%", 0 with 0 gives "0%",
                // and 37 gives "37%".
                if (percentage == 0 && priceValue > 0) {
                    percentageText = "<1%";
                } else {
                    percentageText = $"{percentage.ToString()}%";
                }

                return percentageText;
            }
        }
        [JsonIgnore]
        public bool HasData
        {
            get
            {
                // True when either value is positive, so a line with zero percent and a negative
                // amount counts as having no data.
                return CurrentMonthPercentage > 0 || PriceMonthValues[CurrentMonthIndex] > 0;
            }
        }
        [JsonIgnore]
        public bool CanHaveChildren { get; set; } = true;

        [JsonIgnore]
        public bool IsExpandable {
            // A line expands only when the server reports sub-categories and the current month has
            // data for it.
            get => ContainsSubData && HasData;
        }
        [JsonIgnore]
        public HierarchicList.IHierarchicItem Parent { get; set; }
        [JsonIgnore]
        public IReadOnlyCollection<HierarchicList.IHierarchicItem> Children {
            // When ChildBudgetLines is null, each read returns a new empty list.
            get => ChildBudgetLines ?? new List<BudgetData>();
            // The setter keeps only BudgetData items and silently drops other item types; a null
            // value gives an empty list.
            set => ChildBudgetLines = value?.OfType<BudgetData>().ToList() ?? new List<HierarchicList.IHierarchicItem>().OfType<BudgetData>().ToList();
        }
        [JsonIgnore]
        private bool _isSelected;
        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }
        [JsonIgnore]
        public Func<Task> LoadChildrenAction { get; set; }

        /// <summary>
        /// Update copies only the label and the two month lists, which are shared by reference. Id,
        /// Color, children and the flags are unchanged, and no change is notified.
        /// CurrentMonthIndex is kept as well, so it must still be in range of the new lists.
        /// </summary>
        internal void Update(BudgetData budgetLineUpdated) {
            Label = budgetLineUpdated.Label;
            PercentageMonthValues = budgetLineUpdated.PercentageMonthValues;
            PriceMonthValues = budgetLineUpdated.PriceMonthValues;
        }
    }
}
