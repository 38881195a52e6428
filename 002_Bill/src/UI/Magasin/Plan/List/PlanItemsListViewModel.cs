/*
 * Lists plan markers and opens the plan view modally for the chosen one. Picking a marker, either
 * by selecting it or through the command, runs GoToPlan. GoToPlan passes the marker's title and
 * landscape coordinates as parameters to a reused PlanViewModel, then resets the selection to
 * null.
 */
using Bill.Core;
using Bill.Models.Magasin.Plan;
using Bill.Services;
using Bill.Services.Statistics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bill.UI.Magasin.Plan.List {
    public class PlanItemsListViewModel : ViewModelExtended {
        /// <summary>
        /// Created on first navigation and reused after that. Its parameters are cleared on each
        /// call so an earlier marker's values don't carry over.
        /// </summary>
        private PlanViewModel _planViewModel;
        private PlanRepere _selectedRepere;

        public List<PlanRepere> ItemsList {
            get => _itemsList;
            set => Set(() => ItemsList, ref _itemsList, value);
        }
        private List<PlanRepere> _itemsList;

        public PlanRepere SelectedRepere {
            get => _selectedRepere;
            set {
                // Navigates only when Set reports a change and the new value is non-null. Because
                // of this, the null reset inside GoToPlan passes through here without navigating
                // again.
                if (Set(() => SelectedRepere, ref _selectedRepere, value))
                    if (value != null)
                        GoToPlan(value);
            }
        }
        public string Title { get; set; }

        /// <summary>
        /// A new command instance is built on every read of this property.
        /// </summary>
        public CommandAsync GoToPlanCommand => new CommandAsync(GoToPlan);

        public PlanItemsListViewModel() : base(StatisticsInfo.Modules.Plans, NorlavexService.TrackView.None) { }

        private Task GoToPlan(object selectedRepere) {
            if (_planViewModel == null)
                _planViewModel = new PlanViewModel();

            _planViewModel.Parameters.Clear();
            // With a null argument the plan opens with no marker parameters.
            if (selectedRepere != null) {
                PlanRepere repere = (PlanRepere) selectedRepere;

                _planViewModel.AddParameter("repere", repere.Title);
                _planViewModel.AddParameter("reperePositionX", repere.Position.LandscapeX.ToString());
                _planViewModel.AddParameter("reperePositionY", repere.Position.LandscapeY.ToString());
            }

            // Clearing the selection lets the same marker be selected again. If the value stayed
            // set, Set would see no change and skip navigation.
            SelectedRepere = null;
            return NavigationService.PushModal(_planViewModel, true, false);
        }
    }
}
