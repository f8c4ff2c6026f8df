// Stands in for OpenSSL.NET's OpenSSL.X509: only the members Obtanix.Sat calls, on BouncyCastle.
using System;
using System.Text;
using OpenSSL.Core;
using OpenSSL.Crypto;
using Org.BouncyCastle.X509;

namespace OpenSSL.X509
{
    /// <summary>
    /// An X.509 certificate read from the PEM text of a BIO.
    /// </summary>
    public class X509Certificate : IDisposable
    {
        private readonly Org.BouncyCastle.X509.X509Certificate certificate;

        public X509Certificate(BIO bio)
        {
            try
            {
                certificate = new X509CertificateParser().ReadCertificate(Encoding.ASCII.GetBytes(bio.Text ?? ""));
            }
            catch (Exception ex)
            {
                throw new OpenSslException("Unable to read the certificate.", ex);
            }
            if (certificate == null)
                throw new OpenSslException("The text holds no certificate.", null);
        }

        public CryptoKey PublicKey
        {
            get { return new CryptoKey(certificate.GetPublicKey()); }
        }

        /// <summary>
        /// True only when the given key signed this certificate.
        /// </summary>
        public bool Verify(CryptoKey key)
        {
            try
            {
                return certificate.IsSignatureValid(key.Key);
            }
            catch (Exception ex)
            {
                throw new OpenSslException("Unable to verify the certificate.", ex);
            }
        }

        /// <summary>
        /// Nothing unmanaged is held, so disposing, once or more, frees nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
