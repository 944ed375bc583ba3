/*
 * Wraps delegates as a WPF ICommand. Execute passes the parameter to the execute delegate, and
 * CanExecute asks the optional predicate. Change notification comes from
 * CommandManager.RequerySuggested; the command never raises it itself.
 */
using System;
using System.Windows.Input;

namespace LorbeRel.Application.Core.Commands
{
    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// With no predicate supplied, the command can always execute.
        /// </summary>
        public bool CanExecute(object parameter) { return _canExecute == null || _canExecute(parameter); }

        public void Execute(object parameter) { _execute(parameter); }
    }
}
