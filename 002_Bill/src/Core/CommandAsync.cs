using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Bill.Core
{
    /// <summary>
    /// A Xamarin.Forms command over an asynchronous action. While the action runs the command
    /// cannot execute, so a double tap does not start it twice; errors are logged.
    /// </summary>
    public class CommandAsync : Command, ICommand
    {
        readonly Func<object, Task> _execute;
        readonly Func<object, bool> _canExecute;
        bool _isExecuting;

        public CommandAsync(Func<Task> execute, Func<bool> canExecute = null)
            : this(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }

        public CommandAsync(Func<object, Task> execute, Func<object, bool> canExecute = null)
            : this(execute, canExecute, new CommandAsync[1])
        {
        }

        // The base Command runs this command's own Execute and CanExecute, so a caller holding it as a Command runs its action.
        CommandAsync(Func<object, Task> execute, Func<object, bool> canExecute, CommandAsync[] self)
            : base(p => self[0].Execute(p), p => self[0].CanExecute(p))
        {
            self[0] = this;
            _execute = execute;
            _canExecute = canExecute;
        }

        public new bool CanExecute(object parameter)
            => !_isExecuting && (_canExecute == null || _canExecute(parameter));

        public new async void Execute(object parameter) => await ExecuteAsync(parameter);

        async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
                return;

            _isExecuting = true;
            ChangeCanExecute();
            try
            {
                await _execute(parameter);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
            }
            finally
            {
                _isExecuting = false;
                ChangeCanExecute();
            }
        }
    }
}
