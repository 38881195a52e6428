namespace Bill.Models.Liste
{ 
    using Newtonsoft.Json;

    /// <summary>
    /// Model d'identification d'une liste.
    /// </summary>
    public class ObjIdMemo
    {
        /// <summary>
        /// Identifiant de la liste local
        /// </summary>
        [JsonProperty("tIdMemoExt")]
        public string IdExt { get; set; }

        /// <summary>
        /// La date de dernière modification côté server
        /// </summary>
        [JsonProperty("dModifSrv")]
        public string DateModifServer { get; set; }
    }
}
