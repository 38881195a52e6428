// Stand-in for Mono.Android's Java.Security.KeyStore: the "AndroidKeyStore", held in memory for the run.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Java.Security.Cert;

namespace Java.Security
{
    public partial class KeyStore
    {
        internal const string AndroidKeyStore = "AndroidKeyStore";
        private static readonly Dictionary<string, RSA> Entries = new Dictionary<string, RSA>();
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

        private Dictionary<string, RSA> Store => _loaded ? Entries : throw new KeyStoreException("Uninitialized keystore");

        internal static void Add(string alias, RSA rsa)
        {
            lock (Entries)
                Entries[alias] = rsa;
        }

        public bool ContainsAlias(string alias)
        {
            lock (Entries)
                return Store.ContainsKey(alias ?? throw new ArgumentNullException(nameof(alias)));
        }

        public void DeleteEntry(string alias)
        {
            lock (Entries)
                Store.Remove(alias);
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
