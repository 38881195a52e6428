/*
 * Response holding a single refresh token string read from REFRESH_TOKEN.
 */
using Newtonsoft.Json;

namespace Bill.Models.PaiementMobile
{
    public class RefreshTokenResponse
    {
        [JsonProperty("REFRESH_TOKEN")]
        public string RefreshToken { get; set; }
    }
}
