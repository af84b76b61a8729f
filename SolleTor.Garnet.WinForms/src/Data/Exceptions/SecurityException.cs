using System;

namespace SolleTor.Garnet.Data.Exceptions
{
    /// <summary>
    /// The user lacks the permissions for the operation.
    /// </summary>
    [Serializable]
    public class SecurityException : StorageException
    {
        public SecurityException(string message) : base(message) { }

        public SecurityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
