using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace sydelor.ViewModel
{
    /// <summary>
    /// Base for configuration view models. It supplies Save and Open commands that call the virtual
    /// SaveFile and OpenFile, so a derived class only overrides those and AllowSave.
    /// </summary>
    public class ConfigViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Returns whether the relay command can be run
        /// </summary>
        /// <returns>true if the command can be executed</returns>
        /// <remarks>Derived classes should override this</remarks>
        public virtual bool AllowSave { get { return true; } }

        // Save command
        private RelayCommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // The command is created on first read and then reused, so every binding shares
                // one instance and the same can-execute check.
                if (this.saveCommand == null)
                {
                    // AllowSave is re-read each time the command asks whether it can run. A
                    // derived class must raise a change for "AllowSave" for a bound button to
                    // refresh.
                    this.saveCommand = new RelayCommand(param => this.AllowSave, param => SaveFile()); }

                return this.saveCommand;
            }
        }

        // Open Command
        private RelayCommand openCommand;
        public ICommand OpenCommand
        {
            get
            {
                if (this.openCommand == null)
                    this.openCommand = new RelayCommand(param => true,
                                                        param => OpenFile());

                return this.openCommand;
            }
        }
        
        /// <summary>
        /// Opens the specific configuration file and populates the ConfigViewModelBase with its
        /// configuration data, if applicable
        /// </summary>
        /// <remarks>Derived classes should override this</remarks>
        public virtual void OpenFile()
        {
        }

        public virtual void SaveFile()
        {
        }
    }
}
