namespace Bill.Models.Liste
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Model d'un liste à envoyer ou en recevoir du serveur
    /// </summary>
    public class ListeMemo
    {
        /// <summary>
        /// Identifiant unique de la liste depuis le serveur
        /// </summary>
        [JsonProperty("sToken")]
        public string Token { get; set; }

        /// <summary>
        /// Date locale de l'appareil dans un format connui du serveur
        /// </summary>
        [JsonProperty("dDateHeureAppelant")]
        public string DateLocale { get; set; }

        /// <summary>
        /// Model d'identification d'un liste entre le client et le serveur
        /// </summary>
        [JsonProperty("objIdMemo")]
        public ObjIdMemo Id { get; set; }

        /// <summary>
        /// Liste des expressions d'une liste
        /// </summary>
        [JsonProperty("objMemo")]
        public ObjMemo Memo { get; set; }

        /// <summary>
        /// Constructeur de model d'une liste à envoyer
        /// </summary>
        /// <param name="secureInitate">transmis au constructeur de la liste</param>
        public ListeMemo(bool secureInitate)
        {
            this.Memo = new ObjMemo(secureInitate);
        }

        /// <summary>
        /// Used by deserialization; leaves Memo null.
        /// </summary>
        public ListeMemo()
        {
        }

        /// <summary>
        /// Builds a list to send from existing lines; name and date default to empty strings.
        /// </summary>
        public ListeMemo(IEnumerable<ExpMemo> expressions, string nom = "", string dateDerniereModif = "")
        {
            // Copied again by the Expressions setter, so later changes to this collection are not
            // seen by Memo.
            var blockingCollection = new System.Collections.Concurrent.BlockingCollection<ExpMemo>();
            foreach (var expressionMemo in expressions)
            {
                blockingCollection.Add(expressionMemo);
            }

            this.Memo = new ObjMemo() { Expressions = blockingCollection, Nom = nom, DateDerniereModif = dateDerniereModif };
        }
    }
}
