namespace Bill.Models.Liste
{
    using Newtonsoft.Json;

    /// <summary>
    /// Model du résultat d'une requête de synchro d'un Memo
    /// </summary>
    public class MemoSyncResult
    {
        /// <summary>
        /// Status de la requête
        /// </summary>
        [JsonProperty(PropertyName = "objCR")]
        public MemoRequestStatus Status { get; set; }

        /// <summary>
        /// Id de liste
        /// </summary>
        [JsonProperty("objIdMemo")]
        public ObjIdMemo Id { get; set; }

        /// <summary>
        /// La liste en question
        /// </summary>
        [JsonProperty("objMemo")]
        public ObjMemo Memo { get; set; }
    }
}
