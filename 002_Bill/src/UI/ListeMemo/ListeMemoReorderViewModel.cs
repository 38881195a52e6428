/*
 * Backs a modal screen for reordering memo entries. The constructor loads the shared manager's
 * expressions in both selection states, wrapped as MemoEntryViewModel. The view reports each new
 * order through ListChangedCommand. ValidateReorderCommand then writes that order back to the
 * manager and closes the modal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bill.Core.Collections;
using Bill.Models.Liste;
using Bill.Services;
using Bill.Services.Statistics;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Bill.UI.ListeMemo {
    public class ListeMemoReorderViewModel : ViewModelExtended {
        public Command<List<MemoEntryViewModel>> ListChangedCommand => new Command<List<MemoEntryViewModel>>(ListChanged);
        public Command ValidateReorderCommand => new Command(async () => await ValidateReorder());

        public ObservableRangeCollection<IMemoEntry> List {
            get => _list;
            set => Set(() => List, ref _list, value);
        }

        /// <summary>
        /// Latest order reported by the view; while it stays empty, validation only closes the
        /// modal.
        /// </summary>
        List<MemoEntryViewModel> _listReordered = new List<MemoEntryViewModel>();
        ObservableRangeCollection<IMemoEntry> _list = new ObservableRangeCollection<IMemoEntry>();

        public ListeMemoReorderViewModel() : base(StatisticsInfo.Modules.None, NorlavexService.TrackView.None) {
            ReloadList();
        }

        private async Task ValidateReorder() {
            if (_listReordered.Any()) {
                int i = 0;
                foreach (MemoEntryViewModel item in _listReordered) {
                    // Ordre becomes the item's position, so the third item gets 2; Single throws
                    // if no expression, or more than one, has that ServerId.
                    ListeMemoManager.Shared._list.Memo.Expressions.Single(x => x.ServerId == item.IdServer).Ordre = i;
                    i++;
                }

                // Re-sorts the stored sequence by the new Ordre values before the manager is told
                // the content changed.
                ListeMemoManager.Shared._list.Memo.Expressions = ListeMemoManager.Shared._list.Memo.Expressions.OrderBy(x => x.Ordre);
                await ListeMemoManager.Shared.ContentHasChangedAsync();

                IsLoading = false;
                IsLoaded = true;
            }
            // Runs whether or not a reorder happened.
            NavigationService.PopModal(false, false, null);
        }

        private void ListChanged(List<MemoEntryViewModel> newList) {
            _listReordered = newList;
        }

        private void ReloadList() {
            var newList = ListeMemoManager.Shared.GetExpressions(ListeMemoManager.MemoSelectionState.BOTH).Select(entry => new MemoEntryViewModel(entry)).ToList();

            // Each entry's signature is name, complement and a selection flag, e.g. "Milk" with
            // "2L" selected gives "Milk2L1".
            var oldListString = String.Join("-", List.Select(a => a.EntryName + a.EntryComplement + (a.IsSelected ? "1" : "0")));
            var newListString = String.Join("-", newList.Select(a => a.EntryName + a.EntryComplement + (a.IsSelected ? "1" : "0")));

            if (oldListString != newListString) {
                List.ReplaceRange(newList);
            } else {
                // Signatures match, so the existing view models are kept and only their Entry is
                // refreshed; Cast throws if List holds anything other than MemoEntryViewModel.
                var tmp = List.Cast<MemoEntryViewModel>().ToList();
                for (int i = 0; i < newList.Count; i++) {
                    tmp[i].Entry = newList[i].Entry;
                }
            }
        }
    }
}
