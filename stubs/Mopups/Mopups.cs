// Stands in for Mopups: PopupPage, MopupService.Instance (popups drawn over the current window) and ConfigureMopups.
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }

        /// <summary>Returns whether a tap on the background closes the popup.</summary>
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>A tap outside the popup's content.</summary>
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked() && MopupService.Instance.PopupStack.Contains(this))
                await MopupService.Instance.RemovePageAsync(this);
        }
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    public sealed class MopupService : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new MopupService();

        readonly List<PopupPage> _stack = new();

        public IReadOnlyList<PopupPage> PopupStack => _stack;

        // As on Android, a popup is drawn over the window: the page below it stays shown (no disappearing or appearing).
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already");
            page.Parent = Application.Current?.Windows.FirstOrDefault() ?? throw new InvalidOperationException("No window to show a popup on");
            _stack.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
            => _stack.Count == 0 ? throw new InvalidOperationException("No popup to pop") : RemovePageAsync(_stack[^1], animate);

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Remove(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>Popups need no handler here, so there is nothing to register.</summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
