using System;

namespace SolleTor.Garnet.Data.Exceptions
{
    /// <summary>
    /// The entity refers to a missing entity, or is referred to by others.
    /// </summary>
    [Serializable]
    public class ForeingKeyViolationException : StorageException
    {
        public ForeingKeyViolationException(string message) : base(message) { }

        public ForeingKeyViolationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
