using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// An action that a widget (a button, a swipe, an animation event) invokes through a binding.
    /// </summary>
    public interface ICommand
    {
        /// <summary>Raised when what CanExecute answers may have changed.</summary>
        event Action<object> CanExecuteChanged;

        bool CanExecute();
        bool CanExecute(object parameter);
        void Execute();
        void Execute(object parameter);
    }
}
