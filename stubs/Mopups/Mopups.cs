// Stands in for Mopups: PopupPage, MopupService.Instance (popups shown as modals on the current window) and ConfigureMopups.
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

        static INavigation Navigation
            => Application.Current?.Windows.FirstOrDefault()?.Page?.Navigation ?? throw new InvalidOperationException("No window to show a popup on");

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already");
            _stack.Add(page);
            try { await Navigation.PushModalAsync(page, animate); }
            catch { _stack.Remove(page); throw; }
        }

        public Task PopAsync(bool animate = true)
            => _stack.Count == 0 ? throw new InvalidOperationException("No popup to pop") : RemovePageAsync(_stack[^1], animate);

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Remove(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            var navigation = Navigation;
            if (navigation.ModalStack.LastOrDefault() == page) await navigation.PopModalAsync(animate);
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>Popups go through MAUI's own modal navigation here, so there is nothing to register.</summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
