namespace Bill.Models.Prospectus.Catalogue
{
    /// <summary>
    /// A leaflet being read: its pages once loaded, and who hears of each page downloaded.
    /// </summary>
    public class ProspectusModel
    {
        public ProspectusModel(long id, int vitesse)
        {
            Id = id;
            Vitesse = vitesse;
        }

        public long Id { get; }

        public int Vitesse { get; }

        /// <summary>Names the leaflet at this speed in the cache, the page files and the reading history.</summary>
        public string UniqueKey => $"{Id}_{Vitesse}";

        public ProspectusPage[] Pages { get; internal set; }

        /// <summary>A page's width divided by its height.</summary>
        public double PageRatio { get; internal set; } = 1;

        internal IPageListener PageListener { get; private set; }

        public void SetPageListener(IPageListener listener)
        {
            PageListener = listener;
        }
    }
}
