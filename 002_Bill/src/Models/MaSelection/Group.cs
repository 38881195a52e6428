/*
 * A display group that holds subgroups under a string key built from an article, with Categorie
 * holding the group label passed in.
 */
using Bill.Extensions;
using System.Collections.ObjectModel;

namespace Bill.Models.MaSelection
{
    public class Group : ObservableCollection<SousGroupBase>
    {
        public string Categorie { get; set; }
        public string Key { get; set; }
        public Group(string key, string libelleGroupCle)
        {
            Categorie = libelleGroupCle;
            Key = key;
        }

        /// <summary>
        /// Returns "Order1_label" for a promotion (Order1 3 with label X gives "3_X"), "99_label"
        /// for a featured article, and null for any other article type.
        /// </summary>
        internal static string GetGroupKey(MaSelectionArticleBase article)
        {
            if (article is ArticlePromo)
            {
                return $"{((ArticlePromo)article).Order1}_{((ArticlePromo)article).LibelleGroupCle}";
            }
            else if (article is ArticlePhare)
            {
                return $"99_{((ArticlePhare)article).LibelleGroupCle}";
            }
            return null;
        }
    }
}
