// Stands in for OpenSSL.NET's OpenSSL.Crypto: only the members Obtanix.Sat calls, on BouncyCastle.
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace OpenSSL.Crypto
{
    /// <summary>
    /// A public key, as taken from a certificate.
    /// </summary>
    public class CryptoKey
    {
        internal CryptoKey(AsymmetricKeyParameter key)
        {
            Key = key;
        }

        internal AsymmetricKeyParameter Key { get; private set; }
    }

    /// <summary>
    /// A symmetric cipher with its key and IV lengths in bytes.
    /// </summary>
    public class Cipher
    {
        public static readonly Cipher AES_256_CBC = new Cipher("AES/CBC/PKCS7PADDING", 32, 16);

        private Cipher(string name, int keyLength, int ivLength)
        {
            Name = name;
            KeyLength = keyLength;
            IVLength = ivLength;
        }

        internal string Name { get; private set; }
        internal int KeyLength { get; private set; }
        internal int IVLength { get; private set; }
    }

    /// <summary>
    /// Data sealed for several public keys: the IV, one sealed session key per public key in
    /// the order given, and the encrypted data.
    /// </summary>
    public class Envelope
    {
        public byte[] IV { get; internal set; }
        public byte[][] Keys { get; internal set; }
        public byte[] Data { get; internal set; }
    }

    public class CipherContext : IDisposable
    {
        private readonly Cipher cipher;

        public CipherContext(Cipher cipher)
        {
            this.cipher = cipher;
        }

        /// <summary>
        /// Encrypts the input with a fresh random session key and IV, and encrypts that session
        /// key for each public key with RSA PKCS#1 v1.5.
        /// </summary>
        public Envelope Seal(CryptoKey[] keys, byte[] input)
        {
            SecureRandom random = new SecureRandom();
            byte[] sessionKey = SecureRandom.GetNextBytes(random, cipher.KeyLength);
            byte[] iv = SecureRandom.GetNextBytes(random, cipher.IVLength);

            IBufferedCipher symmetric = CipherUtilities.GetCipher(cipher.Name);
            symmetric.Init(true, new ParametersWithIV(new KeyParameter(sessionKey), iv));

            byte[][] sealedKeys = new byte[keys.Length][];
            for (int i = 0; i < keys.Length; i++)
            {
                IAsymmetricBlockCipher rsa = new Pkcs1Encoding(new RsaEngine());
                rsa.Init(true, new ParametersWithRandom(keys[i].Key, random));
                sealedKeys[i] = rsa.ProcessBlock(sessionKey, 0, sessionKey.Length);
            }

            return new Envelope { IV = iv, Keys = sealedKeys, Data = symmetric.DoFinal(input) };
        }

        /// <summary>
        /// Nothing unmanaged is held, so disposing frees nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
