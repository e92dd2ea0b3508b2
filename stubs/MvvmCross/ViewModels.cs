// Stands in for MvvmCross view-model bases and collections (MvvmCross.ViewModels), on CommunityToolkit.Mvvm's ObservableObject.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged { }

    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Prepare();
        Task Initialize();
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult> { }

    // Every change (SetProperty included) passes through the overridable RaisePropertyChanged(args) and is raised on the main thread.
    public abstract class MvxNotifyPropertyChanged : ObservableObject, IMvxNotifyPropertyChanged
    {
        protected override void OnPropertyChanged(PropertyChangedEventArgs e) => RaisePropertyChanged(e);

        /// <summary>
        /// Every change is dispatched here, unlike MvvmCross, where overriding
        /// ShouldAlwaysRaiseInpcOnUserInterfaceThread can keep it on the calling thread.
        /// </summary>
        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
            => MvxMainThread.Run(() => base.OnPropertyChanged(changedArgs));

        public virtual Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property) => RaisePropertyChanged(MemberName(property.Body));

        protected void InvokeOnMainThread(Action action) => MvxMainThread.Run(action);

        static string MemberName(Expression e) => e is UnaryExpression u ? MemberName(u.Operand) : ((MemberExpression)e).Member.Name;
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        /// <summary>
        /// This leaves a result view model's CloseCompletionSource alone, so a Navigate awaiting a
        /// screen closed without a result keeps waiting unless the view model completes it itself;
        /// MvvmCross's MvxViewModel&lt;TParameter, TResult&gt; cancels it here when the view
        /// finishes.
        /// </summary>
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
    }

    public abstract class MvxNavigationViewModel : MvxViewModel
    {
        protected MvxNavigationViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
        {
            LogProvider = logProvider;
            NavigationService = navigationService;
        }

        protected virtual IMvxLogProvider LogProvider { get; }
        protected virtual IMvxNavigationService NavigationService { get; }
    }

    // Bulk changes are raised as one reset.
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }
        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items) Items.Add(item);
            RaiseReset();
        }

        public void RemoveItems(IEnumerable<T> items)
        {
            foreach (var item in items.ToList()) Items.Remove(item);
            RaiseReset();
        }

        void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    // The view listens to Requested; the view model calls Raise.
    public class MvxInteraction
    {
        public event EventHandler Requested;
        public void Raise() => Requested?.Invoke(this, EventArgs.Empty);
    }
}
