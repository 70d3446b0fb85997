/*
 * Keeps an ordered list of audio devices for a view, with commands that move the selected entry up
 * or down or drop it. GetDevices reports the guids in the list's current order, so every reorder
 * made here changes what callers read back. The selection is an index, and -1 means none. Each
 * command's can-execute test always returns true, so the command bodies check the index against
 * the list bounds themselves.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    public class UserControlPreferenceListViewModel : ViewModelBase
    {
        public ObservableCollection<AudioDevice> Devices
        {
            get { return devices; }

            set
            {
                devices = value;
                OnPropertyChanged("Devices");
            }
        }

        public int SelectedDeviceIndex
        {
            get { return selectedDeviceIndex; }

            set
            {
                selectedDeviceIndex = value;
                bool isAvailable = false;

                // Out-of-range indexes, including the initial -1, leave IsRemovable false. In
                // range, it becomes true only when the selected device's Status.available is
                // false, which is the same condition RemoveDevice() checks before deleting.
                if (selectedDeviceIndex >= 0 && selectedDeviceIndex < devices.Count)
                {
                    if (!devices[selectedDeviceIndex].Status.available)
                    {
                        isAvailable = true;
                    }
                }

                IsRemovable = isAvailable;

                OnPropertyChanged("SelectedDeviceIndex");
            }
        }
        public bool IsRemovable
        {
            get { return isRemovable; }
            set
            {
                isRemovable = value;
                OnPropertyChanged("IsRemovable");
            }
        }

        public System.Windows.Input.ICommand
        UpDeviceCommand
        {
            get
            {
                if (upDeviceCommand == null)
                {
                    upDeviceCommand = new RelayCommand(param => true, param => this.UpDevice());
                }
                return upDeviceCommand;
            }
        }

        public System.Windows.Input.ICommand DownDeviceCommand
        {
            get
            {
                if (downDeviceCommand == null)
                {
                    downDeviceCommand = new RelayCommand(param => true, param => this.DownDevice());
                }

                return downDeviceCommand;
            }
        }

        public System.Windows.Input.ICommand RemoveDeviceCommand
        {
            get
            {
                if (removeDeviceCommand == null)
                {
                    removeDeviceCommand = new RelayCommand(param => true, param => this.RemoveDevice());
                }

                return removeDeviceCommand;
            }
        }

        /// <summary>
        /// No guid check is made, so the same device can be added twice; MoveToTop later removes
        /// only the first match.
        /// </summary>
        public void AddDevice(AudioDevice device)
        {
            devices.Add(device);
            OnPropertyChanged("Devices");
        }

        /// <summary>
        /// Removes the first entry with the same guid, if any, then inserts the given object at
        /// index 0, so an unknown device is simply added at the top. The helper is called without
        /// its change flag, so Devices is raised once here.
        /// </summary>
        public void MoveToTop(AudioDevice device)
        {
            RemoveDevice(device);

            devices.Insert(0, device);
            OnPropertyChanged("Devices");
        }

        public String[] GetDevices()
        {
            String[] guids = new String[devices.Count];

            for (int i = 0; i < devices.Count; i++)
            {
                guids[i] = devices[i].Status.guid;
            }
            return guids;
        }

        /// <summary>
        /// Example: [A, B, C] with index 2 becomes [A, C, B] with index 1. The field is set
        /// directly, skipping the setter, so IsRemovable is not recomputed; it stays right because
        /// the same item is still selected.
        /// </summary>
        private void UpDevice()
        {
            if (selectedDeviceIndex > 0 && selectedDeviceIndex < devices.Count)
            {
                int index = selectedDeviceIndex;
                AudioDevice item = devices[index];
                devices.RemoveAt(index);

                index--;
                devices.Insert(index, item);
                selectedDeviceIndex = index;
                OnPropertyChanged("SelectedDeviceIndex");
            }
        }

        private void DownDevice()
        {
            // The upper bound is Count - 1 so the last entry cannot move further down.
            if (selectedDeviceIndex >= 0 && selectedDeviceIndex < devices.Count - 1)
            {
                int index = selectedDeviceIndex;
                AudioDevice item = devices[index];
                devices.RemoveAt(index);

                index++;
                devices.Insert(index, item);
                selectedDeviceIndex = index;
                OnPropertyChanged("SelectedDeviceIndex");
            }
        }

        private void RemoveDevice()
        {
            if (selectedDeviceIndex >= 0 && selectedDeviceIndex < devices.Count)
            {
                int index = selectedDeviceIndex;
                AudioDevice item = devices[index];

                // Only entries whose Status.available is false are deleted; the selected index is
                // left as it was.
                if (!item.Status.available)
                {
                    devices.RemoveAt(index);
                    OnPropertyChanged("Devices");
                }
            }
        }

        private void RemoveDevice(AudioDevice device, bool bChangedEvent = false)
        {
            int index = -1;

            // Stops after the first guid match, so later duplicates stay in the list.
            for (index = 0; index < devices.Count; index++)
            {
                if (devices[index].Status.guid == device.Status.guid)
                {
                    devices.RemoveAt(index);
                    if (bChangedEvent)
                    {
                        OnPropertyChanged("Devices");
                    }
                    break;
                }
            }
        }

        private ObservableCollection<AudioDevice> devices = new ObservableCollection<AudioDevice>();
        private bool isRemovable = false;
        private int selectedDeviceIndex = -1;
        private RelayCommand upDeviceCommand;
        private RelayCommand downDeviceCommand;
        private RelayCommand removeDeviceCommand;

    }
}
