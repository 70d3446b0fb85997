namespace Galdevia.Collaboration.SystemWrappers
{
    /// <summary>
    /// The registry hives the components read and write, behind an interface so that another
    /// registry can be handed in.
    /// </summary>
    public interface IRegistry
    {
        IRegistryKey CurrentUser { get; }

        IRegistryKey LocalMachine { get; }
    }
}
