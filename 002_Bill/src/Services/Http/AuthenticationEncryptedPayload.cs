/*
 * Builds a request payload by passing the plaintext and base64 key to CryptoHelper.AES256 and
 * storing the returned data and IV as base64 strings under the DATA and IV JSON names. The private
 * constructor leaves EncryptPayload as the only way to create an instance. The implicit
 * GenericPayload constructor still fills in the token and verification fields.
 */
using Bill.Tools.Framework;
using Newtonsoft.Json;
using System;

namespace Bill.Services.Http
{
    /// <summary>
    /// Payload de type Standard... le name parle de lui meme...
    /// </summary>
    public class AuthenticationEncryptedPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "DATA")]
        public string Data { get; set; }

        [JsonProperty(PropertyName = "IV")]
        public string IV { get; set; }

        private AuthenticationEncryptedPayload()
        {
        }

        public static AuthenticationEncryptedPayload EncryptPayload(string payloadAsUTF8String, string keyAsBase64String)
        {
            var aesData = CryptoHelper.AES256(payloadAsUTF8String, keyAsBase64String);

            return new AuthenticationEncryptedPayload()
            {
                Data = Convert.ToBase64String(aesData.Data),
                IV = Convert.ToBase64String(aesData.Iv),
            };
        }
    }
}
