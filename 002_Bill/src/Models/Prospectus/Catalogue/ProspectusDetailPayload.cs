using Bill.Services.Http;

namespace Bill.Models.Prospectus.Catalogue
{
    /// <summary>
    /// Asks for one leaflet's pages at the speed (page weight) its list entry gives.
    /// </summary>
    public class ProspectusDetailPayload : GenericPayload
    {
        public long IdProspectus { get; set; }

        public int Speed { get; set; }
    }
}
