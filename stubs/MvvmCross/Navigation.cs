// Stands in for MvvmCross navigation (MvvmCross.Navigation): builds view models through Mvx, keeps the back stack, runs their lifecycle and hands results back.
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param = default) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task Navigate(IMvxViewModel viewModel);
        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        readonly List<IMvxViewModel> _stack = new();

        public Task Navigate<TViewModel>() where TViewModel : IMvxViewModel => Show(Create<TViewModel>());

        public Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = Create<TViewModel>();
            return Show(viewModel, () => viewModel.Prepare(param));
        }

        // The caller waits until the screen closes; a cancelled close gives default.
        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param = default) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = Create<TViewModel>();
            var closed = viewModel.CloseCompletionSource = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            await Show(viewModel, () => viewModel.Prepare(param));
            try { return (TResult)await closed.Task; }
            catch (OperationCanceledException) { return default; }
        }

        public Task Navigate(IMvxViewModel viewModel) => Show(viewModel);

        // The result is set before the close, so the view model's ViewDestroy finds it completed.
        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return Close(viewModel);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            IMvxViewModel uncovered;
            bool wasTop;
            lock (_stack)
            {
                var index = _stack.FindLastIndex(x => ReferenceEquals(x, viewModel));
                if (index < 0) return Task.FromResult(false);
                wasTop = index == _stack.Count - 1;
                _stack.RemoveAt(index);
                uncovered = wasTop ? _stack.LastOrDefault() : null;
            }
            if (wasTop)
            {
                viewModel.ViewDisappearing();
                viewModel.ViewDisappeared();
            }
            viewModel.ViewDestroy(true);
            uncovered?.ViewAppearing();
            uncovered?.ViewAppeared();
            return Task.FromResult(true);
        }

        static TViewModel Create<TViewModel>() => (TViewModel)Mvx.IoCConstruct(typeof(TViewModel));

        // A view model that a page holds itself (a phone screen's map view) is built, prepared and initialised as for a navigation, off the stack.
        public async Task<TViewModel> LoadViewModel<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = Create<TViewModel>();
            await Load(viewModel, () => viewModel.Prepare(param));
            return viewModel;
        }

        static async Task Load(IMvxViewModel viewModel, Action prepare)
        {
            viewModel.Prepare();
            prepare?.Invoke();
            // Show waits for Initialize before the view model joins the stack, and an exception
            // from it reaches the navigating caller; MvvmCross instead starts Initialize and keeps
            // it as the view model's InitializeTask without waiting.
            await viewModel.Initialize();
        }

        async Task Show(IMvxViewModel viewModel, Action prepare = null)
        {
            await Load(viewModel, prepare);
            IMvxViewModel covered;
            lock (_stack)
            {
                covered = _stack.LastOrDefault();
                _stack.Add(viewModel);
            }
            covered?.ViewDisappearing();
            covered?.ViewDisappeared();
            // The navigation service makes these lifecycle calls itself because no view is
            // created, unlike MvvmCross, where the platform view raises them.
            viewModel.ViewCreated();
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
        }
    }
}
