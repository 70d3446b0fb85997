/*
 * Holds the description of one media device (its kind, name, GUID string, manufacturer and a
 * SparkManager audio device type) as plain get/set properties with no validation.
 */
using System;

namespace dorlanix.Info
{
    /// <summary>
    /// The kind of a media device.
    /// </summary>
    public enum MediaDeviceType
    {
        /// <summary>
        /// Audio is the only declared member, so it is also the default value of any
        /// MediaDeviceType field.
        /// </summary>
        Audio
    }

    public class MediaDevice
    {
        string name;
        string guid;
        string manufacturer;
        MediaDeviceType type;
        Galdevia.UCA.SparkManager.AudioDeviceType.TYPE audioDevType;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }
        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }
        public MediaDeviceType Type
        {
            get { return type; }
            set { type = value; }
        }
        public Galdevia.UCA.SparkManager.AudioDeviceType.TYPE AudioDevType
        {
            get { return audioDevType; }
            set { audioDevType = value; }
        }

        /// <summary>
        /// Manufacturer is not set here and stays null until assigned; guid defaults to an empty
        /// string and audioDeviceType to the zero value of its enum.
        /// </summary>
        public MediaDevice(MediaDeviceType type, string name, string guid = "", Galdevia.UCA.SparkManager.AudioDeviceType.TYPE audioDeviceType = default(Galdevia.UCA.SparkManager.AudioDeviceType.TYPE))
        {
            this.type = type;
            this.name = name;
            this.guid = guid;
            this.audioDevType = audioDeviceType;
        }

    }
}
