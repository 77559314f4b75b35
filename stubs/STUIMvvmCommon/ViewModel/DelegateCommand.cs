// Stand-in for the maker's STUIMvvmCommon.ViewModel.DelegateCommand (absent): a command over an execute and a can-execute delegate.
using System;
using System.Windows.Input;

namespace STUIMvvmCommon.ViewModel
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A null action makes a command that does nothing.
        /// </summary>
        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            if (_execute != null)
                _execute((T)parameter);
        }
    }
}
