/*
 * Wraps a delegate as a WPF command that can always run; executing it passes the command parameter
 * straight to the delegate.
 */
using System;
using System.Windows.Input;

namespace Navigation
{
    /// <summary>
    /// ICommand, das die übergebene Methode mit dem CommandParameter ausführt.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;

        public DelegateCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Adding and removing handlers does nothing, because the enabled state never changes.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
