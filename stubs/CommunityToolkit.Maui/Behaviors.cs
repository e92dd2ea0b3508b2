// Stands in for CommunityToolkit.Maui.Behaviors.EventToCommandBehavior: runs a command when the named event fires.
using System.Reflection;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>
/// Hooks, through reflection, a handler onto the event named by EventName on the attached view, and
/// runs Command with CommandParameter, else the event's arguments, when CanExecute allows; unlike
/// the toolkit's behavior, this one has no EventArgsConverter.
/// </summary>
public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    VisualElement? _view;
    EventInfo? _event;
    Delegate? _handler;

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        // The behavior takes its binding context from the view it is attached to, so {Binding} reaches the view model.
        _view = bindable;
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
        _event = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
            ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {bindable.GetType().Name}");
        _handler = GetType().GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!.CreateDelegate(_event.EventHandlerType!, this);
        _event.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        if (_event is not null && _handler is not null) _event.RemoveEventHandler(bindable, _handler);
        _view = null;
        base.OnDetachingFrom(bindable);
    }

    void OnViewBindingContextChanged(object? sender, EventArgs e) => BindingContext = _view?.BindingContext;

    void OnEvent(object? sender, object? eventArgs)
    {
        var parameter = CommandParameter ?? eventArgs;
        if (Command?.CanExecute(parameter) == true) Command.Execute(parameter);
    }
}
