namespace SolleTor.Garnet.Data
{
    /// <summary>
    /// An entity that may be required by the system, and then can't be deleted.
    /// </summary>
    public interface ISystemEditableEntity
    {
        bool IsSystem { get; }
    }
}
