/*
 * Shows a text label and an icon label and runs a bound command when the link is tapped. The tap
 * handler picks the async command when IsAsync is true and the plain ICommand otherwise, passing
 * the sender as the parameter. If the chosen command is null, the tap does nothing.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace ValroLio.Mobile.Controls;

public partial class IconLinkButton : ContentView
{
	public IconLinkButton()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Bindable, so the text can be set or bound from XAML; with no default it starts null.
    /// </summary>
    public static readonly BindableProperty TextLabelProperty =
        BindableProperty.Create(nameof(TextLabel), typeof(string), typeof(IconLinkButton));
    public string TextLabel
    {
        get => (string)GetValue(TextLabelProperty);
        set => SetValue(TextLabelProperty, value);
    }


    public static readonly BindableProperty IconLabelProperty =
        BindableProperty.Create(nameof(IconLabel), typeof(string), typeof(IconLinkButton));
    public string IconLabel
    {
        get => (string)GetValue(IconLabelProperty);
        set => SetValue(IconLabelProperty, value);
    }

    /// <summary>
    /// The declared type is ICommand, matching the property, so any ICommand implementation
    /// passes the bindable type check.
    /// </summary>
    public static readonly BindableProperty TappedCommandProperty =
        BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(IconLinkButton));
    public ICommand TappedCommand
    {
        get => (ICommand)GetValue(TappedCommandProperty);
        set => SetValue(TappedCommandProperty, value);
    }

    public static readonly BindableProperty TappedCommandAsyncProperty =
		BindableProperty.Create(nameof(TappedCommandAsync), typeof(AsyncRelayCommand), typeof(IconLinkButton));
	public IAsyncRelayCommand TappedCommandAsync
	{
		get => (IAsyncRelayCommand)GetValue(TappedCommandAsyncProperty);
		set => SetValue(TappedCommandAsyncProperty, value);
	}

	/// <summary>
	/// Defaults to false, so only TappedCommand runs unless a caller sets this.
	/// </summary>
	public static readonly BindableProperty IsAsyncProperty
		= BindableProperty.Create(nameof(IsAsync), typeof(bool), typeof(IconLinkButton), false);
	public bool IsAsync
	{
		get => (bool)GetValue(IsAsyncProperty);
		set => SetValue(IsAsyncProperty, value);
	}

	/// <summary>
	/// Declared async void because it is an event handler, so callers cannot await it and any
	/// exception from ExecuteAsync escapes it.
	/// </summary>
	private async void link_tapped(object sender, EventArgs e)
    {
        if (IsAsync)
        {
			// The property is read once into a local, so the null check and the call use the same
			// instance.
			var command = TappedCommandAsync;
			if (command != null)
			{
				await command.ExecuteAsync(sender);
			}
		}
        else
        {
            // Execute is called without first checking CanExecute.
            TappedCommand?.Execute(sender);
		}
    }
}
