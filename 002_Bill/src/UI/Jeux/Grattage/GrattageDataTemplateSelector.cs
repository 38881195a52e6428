/*
 * Picks the data template for a scratch card cell: one for cards not yet played, one for winners
 * and one for the rest, the lost cards.
 */
using Xamarin.Forms;
using Bill.Models.Jeux;

namespace Bill.UI.Jeux.Grattage
{
    public class GrattageDataTemplateSelector : DataTemplateSelector
    {
        #region Data

        public DataTemplate WinItemTemplate { get; set; }

        public DataTemplate NotPlayedItemTemplate { get; set; }

        public DataTemplate LostItemTemplate { get; set; }

        #endregion

        #region Business

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var scratchingCard = (ScratchingCard)item;
            // Not-played is tested first, so an unplayed card gets that template whatever IsWinner
            // holds.
            if (scratchingCard.IsNotPlayed)
            {
                return NotPlayedItemTemplate;
            }
            else if (scratchingCard.IsWinner)
            {
                return WinItemTemplate;
            }
            return LostItemTemplate;
        }

        #endregion
    }
}
