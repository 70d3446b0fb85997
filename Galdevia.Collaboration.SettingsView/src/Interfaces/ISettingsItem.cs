/*
 * Pairs a settings section's display name with the data it saves.
 */
namespace Galdevia.Collaboration.SettingsView.Interfaces
{
    public interface ISettingsItem
    {
        string DisplayName { get; }
        ISettingsData Data { get; }
    }
}
