/*
 * Manages two RSA key pairs held in the Android Keystore under fixed aliases, and performs the
 * cryptography that uses them. CreatePinKey has to run first: it generates an encrypt/decrypt pair
 * for the finger PIN and a sign/verify pair for the server, each only if its alias is absent.
 * CreateFingerPin encrypts a fresh random PIN with the finger public key. GetFingerPinBlock later
 * decrypts those bytes with the private key and passes the PIN to SecurityUtils with a
 * caller-given public key. SignBase64 signs text with the server private key, while
 * EncipherRSAOAEP encrypts with an X.509 public key supplied from outside.
 */
using System;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Security;
using Android.Security.Keystore;
using VelraDor.Utils;
using Java.Math;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Javax.Security.Auth.X500;
using VelraDor.PlatformSpecific;
using Xamarin.Forms;
using KeyStore = Java.Security.KeyStore;
using Signature = Java.Security.Signature;

namespace VelraDor.Droid
{
    public class PlatformEncryptionKeyHelper : IPlatformEncryptionKeyHelper
    {
        /// <summary>
        /// Provider name passed to both KeyStore.GetInstance and KeyPairGenerator.GetInstance, so
        /// generated pairs land in the same store that this class reads back by alias.
        /// </summary>
        private static readonly string KEYSTORE_NAME = "AndroidKeyStore";
        private readonly KeyStore _androidKeyStore;
        /// <summary>
        /// Static, so a change applies to every instance. It is read only when CreatePinKey
        /// generates a missing server pair, so it has no effect on a pair that already exists.
        /// </summary>
        public static int ServerKeySize { get; set; } = 4096;
        /// <summary>
        /// Bit length for the finger PIN pair. Like the server size, it matters only when that pair
        /// does not exist yet.
        /// </summary>
        public int FingerPinKeySize { get; set; } = 2048;
        /// <summary>
        /// Shared by Encrypt and Decrypt. PKCS#1 v1.5 padding matches the "PKCS1Padding" encryption
        /// padding that CreatePinKey grants the finger PIN key on API 23 and above.
        /// </summary>
        private string transformation = "RSA/ECB/PKCS1Padding";
        private readonly Context _context = Android.App.Application.Context;

        /// <summary>
        /// Keystore aliases. CreateKeyPair compares its keyName against these two to decide which
        /// existing entry to delete.
        /// </summary>
        private readonly string _FingerPinKeyName = "VelraDorFingerPinKey";
        private readonly string _ServerKeyName = "VelraDorServerKey";

        internal static void Initialize()
        {
            DependencyService.Register<PlatformEncryptionKeyHelper>();
        }
        /// <summary>
        /// Load(null) opens the Android Keystore, which takes no input stream or password; every
        /// alias lookup below depends on this having run.
        /// </summary>
        public PlatformEncryptionKeyHelper()
        {
            _androidKeyStore = KeyStore.GetInstance(KEYSTORE_NAME);
            _androidKeyStore.Load(null);
        }

        /// <summary>
        /// Despite the parameter name, the bytes are used as raw DER of an X.509
        /// SubjectPublicKeyInfo, not as Base64 text. KeyFactory.GeneratePublic throws on bytes it
        /// cannot parse.
        /// </summary>
        public IPublicKey GetPublicKey(byte[] publicKeyBase64)
        {
            var publicKeyBytes = publicKeyBase64;
            var publicKeySpec = new X509EncodedKeySpec(publicKeyBytes);
            var factory = KeyFactory.GetInstance("RSA");
            var key = factory.GeneratePublic(publicKeySpec);
            return key;
        }
        public byte[] EncipherRSAOAEP(byte[] key, byte[] toEncrypt)
        {

            // OAEP with SHA-256 for both the main digest and MGF1, and an empty label
            // (PSpecified.Default). The receiving side must decrypt with these same parameters.
            var oaep = new OAEPParameterSpec("SHA-256", "MGF1", new MGF1ParameterSpec("SHA-256"), PSource.PSpecified.Default);
            var c = Cipher.GetInstance("RSA/ECB/OAEPPADDING");
            c.Init(Javax.Crypto.CipherMode.EncryptMode, GetPublicKey(key), oaep);
            var encipheredData = c.DoFinal(toEncrypt);
            return encipheredData;
        }


        /// <summary>
        /// Returns whether an entry was removed; false means the alias was absent and the store is
        /// unchanged.
        /// </summary>
        private bool DeleteFingerPinKey()
        {
            if (!_androidKeyStore.ContainsAlias(_FingerPinKeyName))
            {
                return false;
            }
            else
            {
                _androidKeyStore.DeleteEntry(_FingerPinKeyName);
                return true;
            }
        }


        private bool DeleteServerPinKey()
        {
            if (!_androidKeyStore.ContainsAlias(_ServerKeyName))
            {
                return false;
            }
            else
            {
                _androidKeyStore.DeleteEntry(_ServerKeyName);
                return true;
            }
        }

        private bool FingerPinKeyExist()
        {
            return _androidKeyStore.ContainsAlias(_FingerPinKeyName);
        }

        private bool ServerPinKeyExist()
        {
            return _androidKeyStore.ContainsAlias(_ServerKeyName);
        }

        /// <summary>
        /// Returns null when the alias is missing. The keystore entry has no password, so null is
        /// passed.
        /// </summary>
        private IKey GetPrivateFingerPinKey()
        {
            if (!_androidKeyStore.ContainsAlias(_FingerPinKeyName))
                return null;
            return _androidKeyStore.GetKey(_FingerPinKeyName, null);
        }

        /// <summary>
        /// The public half comes from the certificate stored with the pair; the result is null if
        /// the alias or the certificate is missing.
        /// </summary>
        private IKey GetPublicFingerPinKey()
        {
            if (!_androidKeyStore.ContainsAlias(_FingerPinKeyName))
                return null;
            return _androidKeyStore.GetCertificate(_FingerPinKeyName)?.PublicKey;
        }

        /// <summary>
        /// The server private key is fetched as a PrivateKeyEntry, and the cast throws if the alias
        /// holds another kind of entry.
        /// </summary>
        private IPrivateKey GetPrivateServerKey()
        {
            if (!_androidKeyStore.ContainsAlias(_ServerKeyName))
                return null;

            var e = _androidKeyStore.GetEntry(_ServerKeyName, null);
            var pke = (KeyStore.PrivateKeyEntry)e;
            return (pke.PrivateKey);
        }
        private IPublicKey GetPublicServerKey()
        {
            if (!_androidKeyStore.ContainsAlias(_ServerKeyName))
                return null;
            return _androidKeyStore.GetCertificate(_ServerKeyName)?.PublicKey;
        }

        /// <summary>
        /// An existing pair is kept, so repeated calls leave keys, and data encrypted or signed
        /// with them, valid. The "NoPadding" argument for the server pair is never read, because
        /// CreateKeyPair uses padding only in its encrypt/decrypt branch.
        /// </summary>
        public void CreatePinKey()
        {
            if (!FingerPinKeyExist())
                CreateKeyPair(_FingerPinKeyName, FingerPinKeySize, "PKCS1Padding", KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt);

            if (!ServerPinKeyExist())
                CreateKeyPair(_ServerKeyName, ServerKeySize, "NoPadding", KeyStorePurpose.Sign | KeyStorePurpose.Verify);

        }

        /// <summary>
        /// Deletes any existing entry under a known alias before generating, so a direct call
        /// replaces that pair instead of keeping it.
        /// </summary>
        private void CreateKeyPair(string keyName, int keySize, string padding, KeyStorePurpose keyStorePurpose)
        {

            if (keyName.Equals(_FingerPinKeyName))
                DeleteFingerPinKey();

            if (keyName.Equals(_ServerKeyName))
                DeleteServerPinKey();

            // Both calendars start at the current time in the device's configured locale, and only
            // end is moved ahead by 100 years; these bound the generated certificate's validity.
            var now = Android.Icu.Util.Calendar.GetInstance(_context.Resources.Configuration.Locale);
            var end = Android.Icu.Util.Calendar.GetInstance(_context.Resources.Configuration.Locale);
            end.Add(Android.Icu.Util.CalendarField.Year, 100);
            var generator = KeyPairGenerator.GetInstance("RSA", KEYSTORE_NAME);
            // API 18 to 22 use the older KeyPairGeneratorSpec. It sets only the alias, the
            // certificate subject, serial and dates, and the key size, with no purpose, padding or
            // digest restrictions.
            if ((int)Build.VERSION.SdkInt >= 18 && (int)Build.VERSION.SdkInt <= 22)
            {
                var specBuilder = new KeyPairGeneratorSpec.Builder(_context)
                    .SetAlias(keyName)
                    .SetSerialNumber(BigInteger.One)
                    .SetSubject(new X500Principal("CN=" + keyName + " CA Certificate"))
                    .SetStartDate(now.Time)
                    .SetEndDate(end.Time)
                    .SetKeySize(keySize);

                generator.Initialize(specBuilder.Build());


            }
            else if ((int)Build.VERSION.SdkInt >= 23)
            {
                KeyGenParameterSpec.Builder specBuilder = null;
                // Equals compares the whole flag value, so only the exact combinations Sign|Verify
                // and Encrypt|Decrypt are accepted. Any other mix, even one that contains these
                // flags, throws below.
                if (keyStorePurpose.Equals(KeyStorePurpose.Sign | KeyStorePurpose.Verify))
                {
                    VelraDor.Utils.SdkLog.Log(keyName + " // BUILDING KEY KeyStorePurpose.Sign | KeyStorePurpose.Verify", this.GetType().Name);
                    // Signing pair with public exponent F4 (65537), a SHA-256 digest and PKCS#1
                    // signature padding, which matches the SHA256withRSA signatures made in
                    // SignBase64.
                    specBuilder = new KeyGenParameterSpec.Builder(keyName,
                    keyStorePurpose)
                    .SetAlgorithmParameterSpec(new RSAKeyGenParameterSpec(keySize,
                                        RSAKeyGenParameterSpec.F4))
                    .SetDigests(new[] { "SHA-256" })
                    .SetSignaturePaddings(new[] { "PKCS1" })
                    .SetCertificateNotBefore(now.Time)
                    .SetCertificateNotAfter(end.Time)
                    .SetKeySize(keySize);
                }
                else if (keyStorePurpose.Equals(KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt))
                {
                    VelraDor.Utils.SdkLog.Log(keyName + " // BUILDING KEY KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt", this.GetType().Name);
                    // Encryption pair restricted to ECB and the padding passed in, with the
                    // randomized-encryption requirement turned off.
                    specBuilder = new KeyGenParameterSpec.Builder(keyName,
                    keyStorePurpose)
                    .SetBlockModes(new[] { "ECB" })
                    .SetEncryptionPaddings(new[] { padding })
                    .SetUserAuthenticationValidityDurationSeconds(30)
                    .SetRandomizedEncryptionRequired(false)
                    .SetKeySize(keySize);
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException(nameof(keyStorePurpose));
                }

                generator.Initialize(specBuilder.Build());
            }
            // Generation also stores the pair in the keystore under the alias, so the returned
            // pair object is not kept.
            generator.GenerateKeyPair();
        }

        /// <summary>
        /// Returns only ciphertext, and the plain PIN string is not stored, so it can be recovered
        /// only through GetFingerPinBlock on this keystore. CreatePinKey must have run first;
        /// otherwise the public key lookup returns null.
        /// </summary>
        public byte[] CreateFingerPin()
        {
            var pin = CommonUtils.GenerateRandomStringNumber(AppConstant.PIN_SIZE);
            SdkLog.Log("CreateFingerPin PIN created", this.GetType().Name);
            return Encrypt(pin, GetPublicFingerPinKey());
        }

        /// <summary>
        /// encryptedPin must come from CreateFingerPin on this device, since only the matching
        /// keystore private key can decrypt it. The decrypted bytes are read as UTF-8 to get the
        /// PIN text.
        /// </summary>
        public string GetFingerPinBlock(string publicKey, byte[] encryptedPin)
        {
            byte[] result = Decrypt(encryptedPin, GetPrivateFingerPinKey());

            string pin = System.Text.Encoding.UTF8.GetString(result);
            SdkLog.Log("GetFingerPinBlock PIN decrypted", this.GetType().Name);

            var ecryptedPinBlock = SecurityUtils.GetEncryptPinBlock(pin, publicKey);
            SdkLog.Log("GetFingerPinBlock ecryptedPinBlock = " + ecryptedPinBlock, this.GetType().Name);

            //clearing
            pin = "";
            result = Enumerable.Repeat((byte)0, AppConstant.PIN_SIZE).ToArray();
            return ecryptedPinBlock;
        }


        /// <summary>
        /// Accepts any IKey. With a 2048-bit RSA key, PKCS#1 v1.5 limits the plaintext to 256 - 11
        /// = 245 bytes, and the output is always 256 bytes.
        /// </summary>
        public byte[] Encrypt(string textToCrypt, IKey key)
        {
            SdkLog.Log("Encrypting text", this.GetType().Name);

            byte[] encBytes = null;

            var cipher = Cipher.GetInstance(transformation);
            cipher.Init(Javax.Crypto.CipherMode.EncryptMode, key);
            encBytes = cipher.DoFinal(System.Text.Encoding.UTF8.GetBytes(textToCrypt));
            SdkLog.Log("Encrypted text:  = " + CommonUtils.ByteArrayToString(encBytes), this.GetType().Name);
            return encBytes;

        }

        /// <summary>
        /// Inverse of Encrypt with the same transformation. The padding check in DoFinal rejects
        /// ciphertext that was made with a different key.
        /// </summary>
        public byte[] Decrypt(byte[] encBytes, IKey key)
        {
            var cipher = Cipher.GetInstance(transformation);
            cipher.Init(Javax.Crypto.CipherMode.DecryptMode, key);
            return cipher.DoFinal(encBytes);
        }

        public byte[] GetPublicServerKeyAsByteArray()
        {
            // Returns the encoded server public key, which VerifySignatureZalsatra parses as
            // X.509. This throws if the server key pair does not exist.
            return GetPublicServerKey().GetEncoded();
        }

        /// <summary>
        /// Signs the UTF-8 bytes of toSign with SHA256withRSA and the server private key. The
        /// signature is then verified twice, once with the keystore public key and once through its
        /// encoded form. Both results are only logged, and the Base64 signature is returned
        /// whatever they are.
        /// </summary>
        public string SignBase64(string toSign)
        {

            var sign = Java.Security.Signature.GetInstance("SHA256withRSA");
            sign.InitSign(GetPrivateServerKey());

            sign.Update(System.Text.Encoding.UTF8.GetBytes(toSign));
            byte[] signed = sign.Sign();

            SdkLog.Log("TEST SIGNATURE ", this.GetType().Name);
            bool verified = VerifySignature(System.Text.Encoding.UTF8.GetBytes(toSign), signed);
            SdkLog.Log("VerifySignature result : " + verified.ToString(), this.GetType().Name);
            bool result = VerifySignatureZalsatra(System.Text.Encoding.UTF8.GetBytes(toSign), signed);
            SdkLog.Log("VerifySignature result : " + result.ToString(), this.GetType().Name);

            return Convert.ToBase64String(signed);

        }

        /// <summary>
        /// Returns false, without throwing, when the server alias is absent or verification raises
        /// an exception. True requires a SHA256withRSA signature over exactly these bytes.
        /// </summary>
        public bool VerifySignature(byte[] data, byte[] signature)
        {
            bool result = false;
            if (_androidKeyStore.ContainsAlias(_ServerKeyName))
            {
                try
                {
                    var verify = Signature.GetInstance("SHA256withRSA");
                    verify.InitVerify(GetPublicServerKey());
                    verify.Update(data);
                    result = verify.Verify(signature);

                }
                catch (System.Exception ex)
                {
                    SdkLog.Log("Exception while verifying signature " + ex, this.GetType().Name);
                }
            }

            return result;

        }

        /// <summary>
        /// Same check as VerifySignature, except that the public key is rebuilt from its X.509
        /// encoding through KeyFactory, the same path GetPublicKey takes for keys supplied from
        /// outside.
        /// </summary>
        public bool VerifySignatureZalsatra(byte[] data, byte[] signature)
        {
            bool result = false;
            if (_androidKeyStore.ContainsAlias(_ServerKeyName))
            {
                try
                {

                    var publicKeySpec = new X509EncodedKeySpec(GetPublicServerKeyAsByteArray());
                    var factory = KeyFactory.GetInstance("RSA");
                    var key = factory.GeneratePublic(publicKeySpec);

                    var verify = Signature.GetInstance("SHA256withRSA");
                    verify.InitVerify(key);
                    verify.Update(data);
                    result = verify.Verify(signature);

                }
                catch (System.Exception ex)
                {
                    SdkLog.Log("Exception while verifying signature " + ex, this.GetType().Name);
                }
            }

            return result;

        }


    }
}
