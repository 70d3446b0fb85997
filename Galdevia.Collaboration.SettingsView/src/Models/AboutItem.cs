/*
 * Supplies read-only version text for an About section, taken from the file version of the
 * assembly holding this code. The constructor computes both values once and exposes them with
 * change notification, and Save does nothing.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.SettingsView.Interfaces;

namespace Galdevia.Collaboration.SettingsView.Models
{
    public class AboutItem : INotifyPropertyChanged, ISettingsData
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string version;

        public string Release
        {
            get
            {
                return release;
            }
            set
            {
                this.PropertyChanged.ChangeAndNotify(ref release, value, () => this.Release);
            }
        }

        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                this.PropertyChanged.ChangeAndNotify(ref version, value, () => this.Version);
            }
        }

        private static string VersionGaldeviaRelease
        {
            get
            {
                return "v" + Regex.Match(VersionFullFourPart, @"^[0-9]+\.[0-9]+\.[0-9]+").Value;
            }
        }

        private static string VersionFullFourPart
        {
            get
            {
                // Reads the version resource of the assembly file on disk rather than the assembly
                // version attribute.
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
        }

        private string release;

        public AboutItem()
        {
            Release = VersionGaldeviaRelease;
            Version = VersionFullFourPart;
        }

        public void Save()
        {
        }
    }
}
