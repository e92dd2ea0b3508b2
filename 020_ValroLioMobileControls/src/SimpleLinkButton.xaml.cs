/*
 * Link-style content view that exposes its label text, two command slots and a mode flag as
 * bindable properties, each defaulting to two-way binding. On a tap, the IsAsync flag decides
 * which one command slot is invoked, and the tapped element is passed as the command parameter.
 */
using System.Diagnostics.CodeAnalysis;

namespace ValroLio.Mobile.Controls;

public partial class SimpleLinkButton : ContentView
{
    public static readonly BindableProperty TextLabelProperty = BindableProperty.Create(
        nameof(TextLabel),
        typeof(string),
        typeof(LinkButton),
        null,
        BindingMode.TwoWay);

    public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(
        nameof(TappedCommand),
        typeof(System.Windows.Input.ICommand),
        typeof(LinkButton),
        null,
        BindingMode.TwoWay);

    public static readonly BindableProperty TappedCommandAsyncProperty = BindableProperty.Create(
        nameof(TappedCommandAsync),
        typeof(CommunityToolkit.Mvvm.Input.AsyncRelayCommand),
        typeof(LinkButton),
        null,
        BindingMode.TwoWay);

    /// <summary>
    /// IsAsync defaults to false, so by default a tap invokes TappedCommand.
    /// </summary>
    public static readonly BindableProperty IsAsyncProperty = BindableProperty.Create(
        nameof(IsAsync),
        typeof(bool),
        typeof(LinkButton),
        default(bool),
        BindingMode.TwoWay);

    public SimpleLinkButton()
    {
        InitializeComponent();
    }

    public string TextLabel
    {
        get => (string)GetValue(TextLabelProperty);
        set => SetValue(TextLabelProperty, value);
    }

    public System.Windows.Input.ICommand TappedCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(TappedCommandProperty);
        set => SetValue(TappedCommandProperty, value);
    }

    public CommunityToolkit.Mvvm.Input.IAsyncRelayCommand TappedCommandAsync
    {
        get => (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)GetValue(TappedCommandAsyncProperty);
        set => SetValue(TappedCommandAsyncProperty, value);
    }

    public bool IsAsync
    {
        get => (bool)GetValue(IsAsyncProperty);
        set => SetValue(IsAsyncProperty, value);
    }

    /// <summary>
    /// Being async void, the handler returns to its caller at the first await while the async
    /// command keeps running.
    /// </summary>
    private async void link_tapped(object sender, EventArgs e)
    {
        if (IsAsync)
        {
            // With IsAsync true and no async command set, a tap does nothing, and TappedCommand is
            // not used as a fallback.
            if (TappedCommandAsync != null)
                await TappedCommandAsync.ExecuteAsync(sender);
        }
        else
        {
            // A null TappedCommand makes the tap a no-op.
            TappedCommand?.Execute(sender);
        }
    }
}
