/*
 * Reply to an identity document upload: an analysis status and the identity detected in the
 * document.
 */
using Newtonsoft.Json;

namespace Bill.Models.Compte.PassJeunes
{
    public class UploadIdentityResponse
    {
        [JsonProperty(PropertyName = "STATUT_ANALYSE")]
        public UploadIdentityResponseStatus ResponseStatus { get; set; }
        [JsonProperty(PropertyName = "IDENTITE")]
        public PassJeunesIdentity DetectedIdentity { get; set; }

        /// <summary>
        /// Json.NET reads this enum from a member name or from its number. Numbers follow
        /// declaration order, Ok being 0 and KOForWrongInformation 5, so reordering members changes
        /// what each number means.
        /// </summary>
        public enum UploadIdentityResponseStatus
        {
            Ok,
            OkWithUpdate,
            KOForReading,
            KOWithFraude,
            KOForAge,
            KOForWrongInformation
        }
    }
}
