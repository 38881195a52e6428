namespace Bill.Models.Liste
{
    using Newtonsoft.Json;

    /// <summary>
    /// Statut d'une requête traitée côté server.
    /// </summary>
    public class MemoRequestStatus
    {
        /// <summary>
        /// Code d'état de la requête
        /// </summary>
        [JsonProperty("eEtat")]
        public int Code { get; set; }
    }
}
