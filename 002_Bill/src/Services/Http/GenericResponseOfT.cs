using Newtonsoft.Json;

namespace Bill.Services.Http
{
    /// <summary>
    /// Réponse générique aux API REST avec une payload des données
    /// </summary>
    public class GenericResponse<T> : GenericResponse
    {
        /// Le bloc de données dans la réponse, peut être contenant les champs suivants, une colonne ou un tableau de colonnes.
        [JsonProperty(PropertyName = "DONNEES")]
        public T Data { get; set; }
    }
}
