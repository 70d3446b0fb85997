/*
 * Wraps a condition delegate and an action delegate as a WPF command; with no condition it can
 * always run, and WPF's command manager decides when bound controls ask again.
 */
using System;
using System.Windows.Input;

namespace dorlanix.Info
{
    /// <summary>
    /// A command made of two delegates; the condition comes first, as every caller passes it.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Predicate<object> canExecute;
        private readonly Action<object> execute;

        public RelayCommand(Predicate<object> canExecute, Action<object> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        /// <summary>
        /// Handlers go straight onto CommandManager.RequerySuggested, so this command never raises
        /// the event itself.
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
