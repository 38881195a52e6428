using Newtonsoft.Json;

namespace Bill.Services.Http
{
    /// <summary>
    /// Réponse générique aux API REST avec une payload des données avec des metadonnées de CRC et timestamp des données
    /// </summary>
    public class GenericResponseWithCRC<T> : GenericResponse<T>
    {
        /// La clé CLEF qui va permettre de dire si les données que je possède sont à jour
        /// ou si je dois forcer un recharge.
        /// Un changement de CLEF indique que les données sont obsolétes.
        [JsonProperty(PropertyName = "CRC")]
        public int CRC { get; set; }

        /// Timestamp renseignant à quelle date la données a été modifié pour la dernière fois.
        /// C'est un numérique entier long en milliseconds.
        [JsonProperty(PropertyName = "TIMESTAMP_DONNEE")]
        public long? DataTimeStamp { get; set; }
    }
}
