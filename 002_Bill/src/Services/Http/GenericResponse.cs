using Newtonsoft.Json;

namespace Bill.Services.Http
{
    /// <summary>
    /// Réponse générique aux API REST
    /// </summary>
    public class GenericResponse
    {
        /// <summary>
        /// 0 means success, and any other value is a business error with its text in MSGERR.
        /// </summary>
        [JsonProperty(PropertyName = "CR")]
        public int Code { get; set; }

        ///Le code pour METIER de reponse extranet. 0 est une reponse successfull.
        ///Toute reponse != 0 est une erreur avec un message d'erreur dans ErrorMsg.
        [JsonProperty(PropertyName = "MSGERR")]
        public string ErrorMsg { get; set; }

        public bool IsSuccessfull()
        {
            return Code == 0;
        }

        public bool HasError()
        {
            return Code != 0;
        }

        public bool HasTechnicalServerError()
        {
            // 90 is the code treated as a technical server error; it also counts as HasError.
            return Code == 90;
        }
    }
}
