/*
 * Wraps delegates as a WPF ICommand: Execute forwards to the action, CanExecute asks the optional
 * predicate, and CanExecuteChanged forwards to CommandManager.RequerySuggested, so bound controls
 * re-check CanExecute whenever WPF suggests it.
 */
using System;
using System.Windows.Input;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// A command that runs a delegate; without canExecute it is always enabled.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// CommandManager holds these handlers weakly, so a subscriber must keep its own reference
        /// to its handler for it to stay attached.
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
