namespace Bill.Models.Prospectus.Catalogue
{
    /// <summary>
    /// A leaflet of the store's list: cover, title, validity text, and the page speed its reader
    /// asks for.
    /// </summary>
    public class ListeProspectusItemResponse
    {
        public long Id { get; set; }

        public int Vitesse { get; set; }

        public string Titre { get; set; }

        public string Validite { get; set; }

        public string UrlCouverture { get; set; }
    }
}
