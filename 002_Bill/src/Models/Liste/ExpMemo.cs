namespace Bill.Models.Liste
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    /// Model d'une expression de liste
    /// </summary>
    public class ExpMemo : IListeMemoEntry
    {
        /// <summary>
        /// Identifiant côté serveur
        /// </summary>
        [JsonProperty("iIdExp")]
        public long ServerId { get; set; }

        /// <summary>
        /// Position of the line within the list.
        /// </summary>
        [JsonProperty("iOrdre")]
        public int Ordre { get; set; }

        /// <summary>
        /// Date de modification côté serveur
        /// </summary>
        [JsonProperty("dModifSrv")]
        public string DateModifServer { get; set; }

        /// <summary>
        /// Date de modification de la ligne côté cllient
        /// </summary>
        [JsonProperty("ndModifCli")]
        public string DateModifClient { get; set; }

        /// <summary>
        /// La text d'origine de l'expression si il y en avait une...
        /// </summary>
        [JsonProperty("sExpOrig")]
        public string ExpressionOrigine { get; set; }

        /// <summary>
        /// Le text recherché.
        /// </summary>
        [JsonProperty("sExpRec")]
        public string ExpressionRecherche { get; set; }

        /// <summary>
        /// Complementary text of the expression.
        /// </summary>
        [JsonProperty("sExpComp")]
        public string ExpressionComplement { get; set; }

        /// <summary>
        /// Infos complémentaires sérialisées de la ligne
        /// </summary>
        [JsonProperty("sComplement")]
        public string ExpressionMetadata { get; set; }

        /// <summary>
        /// Identifiant EAN utilisé dans le référentiel
        /// </summary>
        [JsonProperty("sEAN")]
        public string Ean { get; set; }

        /// <summary>
        /// Product identifier kept as text, separate from the numeric ProductId in the metadata.
        /// </summary>
        [JsonProperty("sIdProduit")]
        public string IdProduit { get; set; }

        /// <summary>
        /// Indique si la ligne observe une marque checked
        /// </summary>
        [JsonProperty("fValide")]
        public bool IsMarked { get; set; }

        /// <summary>
        /// Indique si la ligne est supprimée côté client
        /// </summary>
        [JsonProperty("fSupprime")]
        public bool EstSupprime { get; set; }

        /// <summary>
        /// Override de .equals pour les comparaisons simples
        /// </summary>
        /// <param name="obj">objet a comparer</param>
        /// <returns>true si egals</returns>
        public override bool Equals(object obj)
        {
            // Compares only the original text, the mark and the EAN; server id, order, dates and
            // deletion flag are ignored.
            var other = obj as ExpMemo;
            return other != null && this.ExpressionOrigine == other.ExpressionOrigine && this.IsMarked == other.IsMarked && this.Ean == other.Ean;
        }

        public override int GetHashCode()
        {
            // The hash is built from the same fields Equals uses, so two equal lines hash alike.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (this.ExpressionOrigine != null ? this.ExpressionOrigine.GetHashCode() : 0);
                hash = hash * 31 + this.IsMarked.GetHashCode();
                hash = hash * 31 + (this.Ean != null ? this.Ean.GetHashCode() : 0);
                return hash;
            }
        }

        /// <summary>
        /// Mets à jour les infos complémentaires disponibles au serveur
        /// </summary>
        /// <param name="payload">les infos complémentaires</param>
        internal void SetMetadata(ExpMemoMetadata payload)
        {
            // Stores the metadata as a JSON string inside the line, which is the form the server
            // keeps.
            ExpressionMetadata = JsonConvert.SerializeObject(payload);
        }

        /// <summary>
        /// Récupère les infos complémentaires supplémentaires nécessaires pour le client
        /// </summary>
        /// <returns>les infos additionel</returns>
        internal ExpMemoMetadata GetMetadata()
        {
            // Null or empty text means no metadata, so null is returned without attempting a
            // parse.
            if (string.IsNullOrEmpty(ExpressionMetadata))
            {
                return null;
            }

            // Malformed metadata also yields null, so a bad server value never makes reading a
            // line throw.
            try
            {
                return JsonConvert.DeserializeObject<ExpMemoMetadata>(ExpressionMetadata);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Infos complémentaires d'une expression de liste
    /// </summary>
    public class ExpMemoMetadata
    {
        /// <summary>
        /// Id de produit
        /// </summary>
        [JsonProperty("ProductId")]
        public long ProductId { get; private set; }

        /// <summary>
        /// Filled only by the five-argument constructor; null otherwise.
        /// </summary>
        [JsonProperty("Ean")]
        public string Ean { get; private set; }

        /// <summary>
        /// La date d'expiration pour une ligne.
        /// </summary>
        [JsonProperty("ExpirationDate")]
        public DateTime? ExpirationDate { get; private set; }

        /// <summary>
        /// Origin of the line, as given by the caller.
        /// </summary>
        [JsonProperty("Origin")]
        public string Origin { get; private set; }

        /// <summary>
        /// Nom de magasin
        /// </summary>
        [JsonProperty("MagasinName")]
        public string MagasinName { get; private set; }

        /// <summary>
        /// Parameterless constructor used by deserialization; the private setters are filled
        /// through the JsonProperty attributes.
        /// </summary>
        public ExpMemoMetadata()
        {
        }

        /// <param name="origin">origine de la ligne</param>
        /// <param name="productId">id du produit</param>
        /// <param name="expirationDate">date d'expiration du produit si produit élu</param>
        /// <param name="magasinName">nom d'un mag</param>
        public ExpMemoMetadata(string origin, long productId, DateTime? expirationDate, string magasinName)
        {
            Origin = origin;
            ProductId = productId;
            ExpirationDate = expirationDate;
            MagasinName = magasinName;
        }

        /// <param name="origin">origine de la ligne</param>
        /// <param name="productId">id du produit</param>
        /// <param name="ean">EAN du produit</param>
        /// <param name="expirationDate">date d'expiration du produit si produit élu</param>
        /// <param name="magasinName">nom d'un mag</param>
        public ExpMemoMetadata(string origin, long productId, string ean, DateTime? expirationDate, string magasinName)
        {
            Origin = origin;
            ProductId = productId;
            Ean = ean;
            ExpirationDate = expirationDate;
            MagasinName = magasinName;
        }
    }
}
