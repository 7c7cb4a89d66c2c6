/*
 * Two command classes wrap delegates so binders can call view-model logic: the plain one ignores
 * any parameter, and the generic one converts the incoming object to T before passing it to both
 * of its delegates. Each Execute checks the can-execute delegate first, so a command that is gated
 * off does nothing instead of throwing. Neither class watches the inputs of its gate. The owner
 * must call RaiseCanExecuteChanged whenever the gate's answer may change, so that listeners ask
 * CanExecute again.
 */
using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A command that relays to an Action, gated by an optional can-execute function.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        /// <summary>
        /// When this is null the command is always enabled, as CanExecute shows.
        /// </summary>
        private readonly Func<bool> canExecute;

        public event Action<object> CanExecuteChanged;

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
            {
                // Rejecting null here means Execute never has to check, and the mistake shows at
                // construction instead of on the first invocation.
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return canExecute == null || canExecute();
        }

        public bool CanExecute(object parameter)
        {
            // The parameter is discarded, so a call through ICommand with any parameter acts like
            // the parameterless overload.
            return CanExecute();
        }

        /// <summary>Runs the action when CanExecute allows it.</summary>
        public void Execute()
        {
            if (CanExecute())
            {
                execute();
            }
        }

        public void Execute(object parameter)
        {
            Execute();
        }

        public void RaiseCanExecuteChanged()
        {
            // Copying to a local before the null test keeps a handler removed between the test and
            // the call from leaving a null delegate to invoke.
            Action<object> handler = CanExecuteChanged;
            if (handler != null)
            {
                // The command passes itself so that a listener shared by several commands can tell
                // which one changed.
                handler(this);
            }
        }
    }

    /// <summary>
    /// A command whose action takes a parameter; a parameter of another type (e.g. the text of a
    /// typed click) is converted to T.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public event Action<object> CanExecuteChanged;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute()
        {
            // The parameterless forms test and run with default(T), which is 0 for int and null
            // for a reference type. A gate that rejects the default therefore disables the command
            // for parameterless callers.
            return CanExecute(default(T));
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(ToParameter(parameter));
        }

        public void Execute()
        {
            Execute(default(T));
        }

        public void Execute(object parameter)
        {
            // The parameter is converted once, and that same value goes to both the gate and the
            // action.
            T value = ToParameter(parameter);
            if (canExecute == null || canExecute(value))
            {
                execute(value);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            Action<object> handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        private static T ToParameter(object parameter)
        {
            if (parameter == null)
            {
                // Null never reaches ConvertTo. For a value type T it becomes the default, for
                // example 0 for int.
                return default(T);
            }

            // Any other parameter goes through PropertyPath.ConvertTo, so a string parameter can
            // reach an int action when ConvertTo handles that pair. The cast throws if the result
            // is not a T.
            return (T)PropertyPath.ConvertTo(parameter, typeof(T));
        }
    }
}
