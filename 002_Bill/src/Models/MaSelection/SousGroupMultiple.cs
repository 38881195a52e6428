/*
 * Subgroup holding several articles under a key the caller supplies.
 */
using Bill.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bill.Models.MaSelection
{
    public class SousGroupMultiple : SousGroupBase
    {
        public ObservableCollection<MaSelectionArticleBase> Items { get; set; } = new ObservableCollection<MaSelectionArticleBase>();
        public SousGroupMultiple(string key, List<MaSelectionArticleBase> sousGroupArticles)
        {
            Key = key;
            // Copies the list into a new collection that replaces the initializer's empty one, so
            // later changes to the passed list do not show here; a null list throws.
            Items = new ObservableCollection<MaSelectionArticleBase>(sousGroupArticles);
        }
    }
}
