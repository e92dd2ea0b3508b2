/*
 * A reusable view that shows label and link text through bindable properties and forwards a tap to
 * one of two bindable commands. IsAsync picks the path: when true, the async command is awaited;
 * otherwise the plain ICommand runs, and the other command is ignored. Each tap passes the tapped
 * element as the command parameter.
 */
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;


namespace ValroLio.Mobile.Controls;

/// <summary>
/// Title: LinkButton.xaml.cs<br />
/// Description:<br />
/// LinkButton<br />
/// </summary>
public partial class LinkButton : ContentView
{


    public static readonly BindableProperty TextLabelProperty =
        BindableProperty.Create(nameof(TextLabel), typeof(string), typeof(LinkButton), null);

    public static readonly BindableProperty LinkTextProperty =
        BindableProperty.Create(nameof(LinkText), typeof(string), typeof(LinkButton), null);

    public static readonly BindableProperty TappedCommandProperty =
        BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(LinkButton), null);
    
    public static readonly BindableProperty TappedCommandAsyncProperty =
        BindableProperty.Create(nameof(TappedCommandAsync), typeof(AsyncRelayCommand), typeof(LinkButton), null);
    
    /// <summary>
    /// Defaults to false, so the plain TappedCommand is used unless a binding sets this.
    /// </summary>
    public static readonly BindableProperty IsAsyncProperty =
        BindableProperty.Create(nameof(IsAsync), typeof(bool), typeof(LinkButton), false);

    public string TextLabel
    {
        get { return (string)GetValue(TextLabelProperty); }
        set { SetValue(TextLabelProperty, value); }
    }

    public string LinkText
    {
        get { return (string)GetValue(LinkTextProperty); }
        set { SetValue(LinkTextProperty, value); }
    }
    
    public ICommand TappedCommand
    {
        get { return (ICommand)GetValue(TappedCommandProperty); }
        set { SetValue(TappedCommandProperty, value); }
    }
    
    public IAsyncRelayCommand TappedCommandAsync
    {
        get { return (IAsyncRelayCommand)GetValue(TappedCommandAsyncProperty); }
        set { SetValue(TappedCommandAsyncProperty, value); }
    }
    
    public bool IsAsync
    {
        get { return (bool)GetValue(IsAsyncProperty); }
        set { SetValue(IsAsyncProperty, value); }
    }


    public LinkButton()
    {
        InitializeComponent();
        
    }
    
    /// <summary>
    /// Being async void, this handler returns no task, so an exception from the awaited command
    /// reaches no caller and is raised on the handler's context.
    /// </summary>
    private async void link_tapped(object sender, EventArgs e)
    {
        if (IsAsync)
        {
            // Reads the property once so the null check and the call use the same command.
            var command = TappedCommandAsync;
            if (command != null)
            {
                await command.ExecuteAsync(sender);
            }
        }
        else
        {
            // Does nothing when no command is bound; CanExecute is not consulted here.
            TappedCommand?.Execute(sender);
        }
    }
  

}
