namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// A component whose life cycle the collaboration service drives: Initialise, then Start, and
    /// Shutdown on exit.
    /// </summary>
    public interface IBootableComponent
    {
        bool Initialise();

        bool Start();

        void Shutdown();
    }
}
