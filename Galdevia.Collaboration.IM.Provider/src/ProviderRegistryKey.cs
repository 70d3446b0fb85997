namespace Galdevia.Collaboration.IM.Provider
{
    using System;

    /// <summary>
    /// IM provider entries.
    /// </summary>
    [Serializable]
    internal enum ProviderRegistryKey
    {
        /// <summary>
        /// Friendly name of provider
        /// </summary>
        FriendlyName,

        /// <summary>
        /// GUID corresponding to provider.
        /// </summary>
        GUID,

        /// <summary>
        /// Name of the process.
        /// </summary>
        ProcessName,
        
        /// <summary>
        /// Provider state.
        /// </summary>
        UpAndRunning,

        /// <summary>
        /// Default IM App.
        /// </summary>
        DefaultIMApp
        
    }

    /// <summary>
    /// Provider states.
    /// </summary>
    [Serializable]
    internal enum UpAndRunning
    {
        /// <summary>
        /// Not Running
        /// </summary>
        NotRunning = 0,

        /// <summary>
        /// Starting
        /// </summary>
        Starting = 1,

        /// <summary>
        /// Running
        /// </summary>
        Running = 2
    }
}
