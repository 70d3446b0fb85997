using System;
using System.Windows.Input;

namespace sydelor.ViewModel
{
    /// <summary>
    /// Command that relays to delegates; the can-execute check comes first, then the action.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Predicate<object> canExecute;
        private readonly Action<object> execute;

        public RelayCommand(Predicate<object> canExecute, Action<object> execute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.canExecute = canExecute;
            this.execute = execute;
        }

        /// <summary>
        /// WPF asks again whenever it re-evaluates commands, for example after input.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
