// Stand-in for FreshMvvm's FreshAwaitCommand: an ICommand whose delegate gets a
// TaskCompletionSource and which cannot run again until the delegate completes it.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace FreshMvvm
{
    public class FreshAwaitCommand : ICommand
    {
        private readonly Action<object, TaskCompletionSource<bool>> _execute;
        private bool _isExecuting;

        public event EventHandler CanExecuteChanged;

        public FreshAwaitCommand(Action<object, TaskCompletionSource<bool>> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public FreshAwaitCommand(Action<TaskCompletionSource<bool>> execute)
            : this((parameter, completion) => execute(completion))
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        public bool CanExecute(object parameter) => !_isExecuting;

        public async void Execute(object parameter)
        {
            if (_isExecuting)
                return;

            var completion = new TaskCompletionSource<bool>();
            SetExecuting(true);
            try
            {
                _execute(parameter, completion);
            }
            catch
            {
                SetExecuting(false);
                throw;
            }

            await completion.Task;
            SetExecuting(false);
        }

        private void SetExecuting(bool executing)
        {
            _isExecuting = executing;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
