/*
 * Base type of the subgroups held in a Group; Key identifies the subgroup inside it.
 */
using Bill.Extensions;

namespace Bill.Models.MaSelection
{
    public class SousGroupBase
    {
        public string Key { get; set; }
        /// <summary>
        /// A promotion gets "Order1_Order2" (2 and 5 give "2_5"), a featured article gets its
        /// IdPhoto, and any other type gets null.
        /// </summary>
        internal static string GetSousGroupKey(MaSelectionArticleBase article)
        {
            if (article is ArticlePromo)
            {
                return $"{((ArticlePromo)article).Order1}_{((ArticlePromo)article).Order2}";
            }
            else if (article is ArticlePhare)
            {
                return $"{((ArticlePhare)article).IdPhoto}";
            }
            return null;
        }
    }
}
