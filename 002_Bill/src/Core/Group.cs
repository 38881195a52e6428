using System.Collections.ObjectModel;
using System.Linq;

namespace Bill.Core
{
    /// <summary>A titled section of a grouped list (Key is the section's title).</summary>
    public class Group<TKey, TItem> : ObservableCollection<TItem>, IGrouping<TKey, TItem>
    {
        public TKey Key { get; set; }
    }
}
