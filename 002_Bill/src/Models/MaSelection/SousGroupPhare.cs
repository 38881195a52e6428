/*
 * Multi-article subgroup for featured articles; it adds nothing to SousGroupMultiple beyond being
 * its own type.
 */
using Bill.Extensions;

namespace Bill.Models.MaSelection
{
    public class SousGroupPhare : SousGroupMultiple
    {
        public SousGroupPhare(string key, System.Collections.Generic.List<MaSelectionArticleBase> sousGroupArticles) : base(key, sousGroupArticles)
        {
        }
    }
}
