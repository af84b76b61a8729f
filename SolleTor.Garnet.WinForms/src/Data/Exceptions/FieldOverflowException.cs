using System;

namespace SolleTor.Garnet.Data.Exceptions
{
    /// <summary>
    /// A value is larger than its field in the storage.
    /// </summary>
    [Serializable]
    public class FieldOverflowException : StorageException
    {
        public FieldOverflowException(string message) : base(message) { }

        public FieldOverflowException(string message, Exception innerException) : base(message, innerException) { }
    }
}
