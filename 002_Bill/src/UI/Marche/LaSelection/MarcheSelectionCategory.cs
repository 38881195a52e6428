namespace Bill.UI.Marche.LaSelection
{
    /// <summary>The header of a category of the market's offers, above its products.</summary>
    public class MarcheSelectionCategory
    {
        public string CategorieName { get; set; }

        public string CategorieImageUrl { get; set; }

        public string CategorieImageIcon { get; set; }
    }
}
