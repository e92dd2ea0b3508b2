/*
 * Base view model with overridable lifecycle hooks and observable busy, initialized and return-URL
 * state. The activation hooks log through ServiceLocator, so ServiceLocator must be initialized
 * first.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Core.Services;

namespace ValroLio.Mobile.Core.ViewModels;

public abstract partial class ViewModelBase : ObservableObject, IViewModelBase
{
    /// <summary>
    /// The default does nothing except throw if cancellation was requested.
    /// </summary>
    public virtual Task ConnectivityStatusChangedAsync(ConnectivityStatusMessage message,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return Task.CompletedTask;
    }

    public virtual Task InitializeAsync()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Logs before checking cancellation, so a cancelled call is still logged and then throws.
    /// </summary>
    public virtual Task OnActivatedAsync(CancellationToken cancellationToken)
    {
        ServiceLocator.Get<ILogger<ViewModelBase>>().LogInformation("OnActivated called for {vm}", GetType().Name);
        cancellationToken.ThrowIfCancellationRequested();
        return Task.CompletedTask;
    }

    public virtual Task OnDeactivatedAsync(CancellationToken cancellationToken)
    {
        ServiceLocator.Get<ILogger<ViewModelBase>>().LogInformation("OnDeactivated called for {vm}", GetType().Name);
        cancellationToken.ThrowIfCancellationRequested();
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// The ObservableProperty generator turns these fields into IsBusy, IsInitialized and ReturnUrl
    /// properties that raise change notifications.
    /// </summary>
    [ObservableProperty] private bool _isBusy;
    [ObservableProperty] private bool _isInitialized;
    [ObservableProperty] private string _returnUrl;
}
