using System;

namespace SolleTor.Garnet.Data.Exceptions
{
    /// <summary>
    /// The storage failed to read or write entities.
    /// </summary>
    [Serializable]
    public class StorageException : Exception
    {
        public StorageException(string message) : base(message) { }

        public StorageException(string message, Exception innerException) : base(message, innerException) { }
    }
}
