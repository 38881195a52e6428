/*
 * Store update request extending GenericPayload with the store number and a ReferentialList, sent
 * as NO_MAGASIN and LISTE_REFERENTIEL.
 */
namespace Bill.Models.Magasin
{
    using Bill.Models.Referentials;
    using Bill.Services.Http;
    using Newtonsoft.Json;

    public class MajMagasinPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NO_MAGASIN")]
        public string NoMagasin { get; set; }

        [JsonProperty(PropertyName = "LISTE_REFERENTIEL")]
        public ReferentialList Referentials { get; set; }
    }
}
