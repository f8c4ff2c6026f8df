// Stands in for OpenSSL.NET's OpenSSL.Core: only the members Obtanix.Sat calls.
using System;

namespace OpenSSL.Core
{
    /// <summary>
    /// A memory buffer holding text, here a PEM certificate.
    /// </summary>
    public class BIO
    {
        public BIO(string text)
        {
            Text = text;
        }

        internal string Text { get; private set; }
    }

    /// <summary>
    /// Thrown where OpenSSL would report an error, such as a text that is not a certificate.
    /// </summary>
    public class OpenSslException : Exception
    {
        public OpenSslException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
