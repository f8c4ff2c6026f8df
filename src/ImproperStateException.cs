using System;
using System.Runtime.Serialization;

namespace Obtanix.Sat
{
    /// <summary>
    /// Raised when an SA file is asked for before the SecuredApp holds all it needs.
    /// </summary>
    [Serializable]
    public class ImproperStateException : Exception
    {
        public ImproperStateException(string msg) : base(msg)
        {
        }
        public ImproperStateException(String msg, Exception inner) : base(msg, inner)
        {
        }
        protected ImproperStateException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
        }
    }
}
