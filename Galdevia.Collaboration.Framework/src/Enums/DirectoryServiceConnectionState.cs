namespace Galdevia.Collaboration.Framework.Enums
{
    /// <summary>
    /// Connection state of a directory services provider. NOTINITIALIZED is the default, so a new
    /// provider starts in it.
    /// </summary>
    public enum DirectoryServiceConnectionState
    {
        NOTINITIALIZED = 0,
        INVALID,
        OK,
        ERROR
    }
}
