/*
 * Defines an exception type for invalid AEF conditions, offering the standard constructor set:
 * empty, message-only, message with inner exception, and the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace Obtanix.Sat
{
    [Serializable]
    public class InvalidAefException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidAefException() : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidAefException(string msg) : base(msg)
        {
        }  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidAefException(String msg, Exception inner) : base(msg, inner)
        {
        }
        /// <summary>
        /// Rebuilds the message and inner exception from SerializationInfo when a serialized
        /// instance is read back, which the Serializable attribute on this Exception subclass
        /// relies on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected InvalidAefException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
        }
    }
}
