/*
 * Subgroup wrapping one article, with the key derived from that article through GetSousGroupKey
 * rather than passed in.
 */
using Bill.Extensions;

namespace Bill.Models.MaSelection
{
    public class SousGroupSingle : SousGroupBase
    {
        public MaSelectionArticleBase Item { get; set; }
        public SousGroupSingle(MaSelectionArticleBase article)
        {
            Key = GetSousGroupKey(article);
            Item = article;
        }
    }
}
