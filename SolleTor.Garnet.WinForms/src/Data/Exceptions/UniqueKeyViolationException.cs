using System;

namespace SolleTor.Garnet.Data.Exceptions
{
    /// <summary>
    /// Another entity already has the same key.
    /// </summary>
    [Serializable]
    public class UniqueKeyViolationException : StorageException
    {
        public UniqueKeyViolationException(string message) : base(message) { }

        public UniqueKeyViolationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
