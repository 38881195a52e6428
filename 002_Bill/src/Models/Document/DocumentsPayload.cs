/*
 * Request payload that adds ID_MAGASIN, filled at construction from App.AppContext.CurrentMagasin.
 * It stays null when no CurrentMagasin is set.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Document
{
    public class DocumentsPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "ID_MAGASIN")]
        public string IdMagasin { get; set; }

        public DocumentsPayload()
        : base()
        {
            IdMagasin = App.AppContext.CurrentMagasin?.Id;
        }
    }
}
