namespace Bill.Models.Liste
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Model d'une liste en provenance du serveur
    /// </summary>
    public class ObjMemo
    {
        /// <summary>
        /// Date de dernière modification du serveur
        /// </summary>
        [JsonProperty("dModifDateHeure")]
        public string DateDerniereModif { get; set; }

        /// <summary>
        /// Id server de la liste
        /// </summary>
        [JsonProperty("tIdMemoExt")]
        public string IdExt { get; set; }

        /// <summary>
        /// Nom de la liste côté serveur
        /// </summary>
        [JsonProperty("sNom")]
        public string Nom { get; set; }
        /// <summary>
        /// Stays null when built with the parameterless constructor until Expressions is assigned.
        /// </summary>
        private BlockingCollection<ExpMemo> _expressions;

        /// <summary>
        /// ctor initialisant une collection d'expressions vide
        /// </summary>
        /// <param name="secureCase">non utilisé</param>
        public ObjMemo(bool secureCase)
        {
            // The flag is ignored; this overload only exists to start with an empty collection.
            this._expressions = new BlockingCollection<ExpMemo>();
        }

        /// <summary>
        /// ctor
        /// </summary>
        public ObjMemo()
        {
        }

        /// <summary>
        /// Ligne d'une liste
        /// </summary>
        [JsonProperty("lstExp")]
        public IEnumerable<ExpMemo> Expressions
        {
            // Returns null if nothing was ever assigned, so callers enumerating it must check.
            get
            {
                return this._expressions;
            }

            set
            {
                // Every assignment copies the items into a fresh collection; a null value throws
                // in the foreach.
                this._expressions = new BlockingCollection<ExpMemo>();
                foreach (var elem in value)
                {
                    this._expressions.Add(elem);
                }
            }
        }
    }
}
