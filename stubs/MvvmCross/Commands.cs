// Stands in for MvvmCross commands (MvvmCross.Commands), handing the work to CommunityToolkit.Mvvm's relay commands.
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    // A command that cannot execute (or, unless concurrent runs are allowed, is still running) ignores Execute.
    public abstract class MvxCommandBase : IMvxCommand
    {
        private protected readonly IRelayCommand Inner;
        private protected MvxCommandBase(IRelayCommand inner) => Inner = inner;

        /// <summary>
        /// The inner toolkit command holds CanExecuteChanged handlers strongly in this stub, unlike
        /// MvvmCross, whose default command helper holds them weakly, so here a subscriber stays
        /// alive as long as the command does.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => Inner.CanExecuteChanged += value;
            remove => Inner.CanExecuteChanged -= value;
        }

        public bool CanExecute(object parameter) => Inner.CanExecute(parameter);
        public void Execute(object parameter) { if (CanExecute(parameter)) Inner.Execute(parameter); }
        public void Execute() => Execute(null);
        public void RaiseCanExecuteChanged() => Inner.NotifyCanExecuteChanged();

        private protected static AsyncRelayCommandOptions Options(bool allowConcurrentExecutions)
            => allowConcurrentExecutions ? AsyncRelayCommandOptions.AllowConcurrentExecutions : AsyncRelayCommandOptions.None;
    }

    public class MvxCommand : MvxCommandBase
    {
        public MvxCommand(Action execute, Func<bool> canExecute = null) : base(new RelayCommand(execute, canExecute ?? (() => true))) { }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(new RelayCommand<T>(execute, p => canExecute?.Invoke(p) ?? true)) { }

        public void Execute(T parameter)
        {
            var command = (IRelayCommand<T>)Inner;
            if (command.CanExecute(parameter)) command.Execute(parameter);
        }
    }

    public class MvxAsyncCommand : MvxCommandBase, IMvxAsyncCommand
    {
        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(new AsyncRelayCommand(execute, canExecute ?? (() => true), Options(allowConcurrentExecutions))) { }

        public Task ExecuteAsync(object parameter = null)
            => CanExecute(parameter) ? ((IAsyncRelayCommand)Inner).ExecuteAsync(parameter) : Task.CompletedTask;
    }

    public class MvxAsyncCommand<T> : MvxCommandBase, IMvxAsyncCommand<T>
    {
        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(new AsyncRelayCommand<T>(execute, p => canExecute?.Invoke(p) ?? true, Options(allowConcurrentExecutions))) { }

        public void Execute(T parameter)
        {
            var command = (IRelayCommand<T>)Inner;
            if (command.CanExecute(parameter)) command.Execute(parameter);
        }

        public Task ExecuteAsync(T parameter)
        {
            var command = (IAsyncRelayCommand<T>)Inner;
            return command.CanExecute(parameter) ? command.ExecuteAsync(parameter) : Task.CompletedTask;
        }
    }
}
