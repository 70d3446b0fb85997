/*
 * Contract for any settings data a dialog can persist through Save.
 */
namespace Galdevia.Collaboration.SettingsView.Interfaces
{
    public interface ISettingsData
    {
        void Save();
    }
}
