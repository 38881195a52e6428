// Stand-in for Mono.Android's Java.Security.KeyStore: the "AndroidKeyStore", kept with the device's data (in memory when the host names no device folder).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Android.Runtime;
using Java.Security.Cert;

namespace Java.Security
{
    public partial class KeyStore
    {
        internal const string AndroidKeyStore = "AndroidKeyStore";
        private const string FileName = "keystore.json";
        /// <summary>
        /// Every instance shares these keys, which are saved as exportable PKCS#8 in the device's
        /// data; Android's store does not hand key material to the app.
        /// </summary>
        private static readonly Dictionary<string, RSA> Entries = new Dictionary<string, RSA>();
        private static bool _read;
        private bool _loaded;

        public static KeyStore GetInstance(string type)
        {
            if (type != AndroidKeyStore)
                throw new KeyStoreException(type + " not found");
            return new KeyStore();
        }

        public void Load(ILoadStoreParameter param)
        {
            _loaded = true;
        }

        private Dictionary<string, RSA> Store => _loaded ? Kept() : throw new KeyStoreException("Uninitialized keystore");

        /// <summary>The device's entries, read from its folder at first use (private keys as PKCS#8).</summary>
        private static Dictionary<string, RSA> Kept()
        {
            if (!_read)
            {
                foreach (var entry in DeviceData.Read(FileName))
                {
                    var rsa = RSA.Create();
                    rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(entry.Value), out _);
                    Entries[entry.Key] = rsa;
                }
                _read = true;
            }
            return Entries;
        }

        private static void Save() => DeviceData.Write(FileName, Entries.ToDictionary(e => e.Key, e => Convert.ToBase64String(e.Value.ExportPkcs8PrivateKey())));

        internal static void Reload()
        {
            lock (Entries)
            {
                Entries.Clear();
                _read = false;
            }
        }

        internal static void Add(string alias, RSA rsa)
        {
            lock (Entries)
            {
                Kept()[alias] = rsa;
                Save();
            }
        }

        public bool ContainsAlias(string alias)
        {
            lock (Entries)
                return Store.ContainsKey(alias ?? throw new ArgumentNullException(nameof(alias)));
        }

        public void DeleteEntry(string alias)
        {
            lock (Entries)
            {
                Store.Remove(alias);
                Save();
            }
        }

        private RSA Find(string alias)
        {
            lock (Entries)
                return Store.TryGetValue(alias ?? throw new ArgumentNullException(nameof(alias)), out var rsa) ? rsa : null;
        }

        public IKey GetKey(string alias, char[] password)
        {
            var rsa = Find(alias);
            return rsa == null ? null : new RsaPrivateKey(rsa);
        }

        public Certificate GetCertificate(string alias)
        {
            var rsa = Find(alias);
            return rsa == null ? null : new Certificate(new RsaPublicKey(rsa));
        }

        public IEntry GetEntry(string alias, IProtectionParameter protParam)
        {
            var rsa = Find(alias);
            return rsa == null ? null : new PrivateKeyEntry(new RsaPrivateKey(rsa));
        }

        public partial interface IEntry
        {
        }

        public partial interface ILoadStoreParameter
        {
        }

        public partial interface IProtectionParameter
        {
        }

        public sealed partial class PrivateKeyEntry : IEntry
        {
            public IPrivateKey PrivateKey { get; }

            internal PrivateKeyEntry(IPrivateKey privateKey)
            {
                PrivateKey = privateKey;
            }
        }
    }

    public partial class KeyStoreException : Exception
    {
        public KeyStoreException(string message) : base(message) { }
    }
}
