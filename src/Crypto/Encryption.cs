/*
 * Encrypts a byte array for a set of keys by opening an AES-256-CBC cipher context and passing it
 * with the keys and input to Seal, which delegates to the context and returns the resulting
 * envelope.
 */
using System;
using System.Runtime.CompilerServices;
using OpenSSL.Crypto;

namespace Obtanix.Sat.Crypto
{
    public static class Encryption
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CLSCompliant(false)]
        public static Envelope EncryptWithKeys(CryptoKey[] keys, byte[] input)
        {
            // The using block disposes the context once Seal returns or throws.
            using (CipherContext cc = new CipherContext(Cipher.AES_256_CBC))
            {
                return Seal(cc, keys, input);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Envelope Seal(CipherContext context, CryptoKey[] keys, byte[] input)
        {
            return context.Seal(keys, input);
        }
    }
}
