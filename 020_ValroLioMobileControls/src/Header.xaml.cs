/*
 * Builds a reusable header view whose content comes entirely from bindable properties: a left icon
 * with a back command, three right icon slots each paired with its own command, primary and
 * secondary text, and a line toggle. Each CLR property only reads or writes its BindableProperty
 * through GetValue and SetValue, so values from markup, code or bindings all share one store.
 * Every property is registered with BindingMode.TwoWay as its default binding mode.
 */
using System.Runtime;
using System.Windows.Input;

namespace ValroLio.Mobile.Controls;

public partial class Header : ContentView
{
    /// <summary>
    /// The default value argument is the default literal passed as an object, which is null, so
    /// IconLeft and its command stay null until set or bound.
    /// </summary>
    public static readonly BindableProperty IconLeftProperty = BindableProperty.Create(nameof(IconLeft), typeof(string), typeof(Header), default, BindingMode.TwoWay);
    public static readonly BindableProperty OnBackButtonCommandProperty = BindableProperty.Create(nameof(OnBackButtonCommand), typeof(ICommand), typeof(Header), default, BindingMode.TwoWay);
    
    /// <summary>
    /// Each right-hand slot is an icon string plus the command it pairs with; slots one to three
    /// follow the same pattern and do not affect one another.
    /// </summary>
    public static readonly BindableProperty IconRightOneProperty = BindableProperty.Create(nameof(IconRightOne), typeof(string), typeof(Header), default, BindingMode.TwoWay);
    public static readonly BindableProperty OnRightOneCommandProperty = BindableProperty.Create(nameof(OnRightOneCommand), typeof(ICommand), typeof(Header), default, BindingMode.TwoWay);
    
    public static readonly BindableProperty IconRightTwoProperty = BindableProperty.Create(nameof(IconRightTwo), typeof(string), typeof(Header), default, BindingMode.TwoWay);
    public static readonly BindableProperty OnRightTwoCommandProperty = BindableProperty.Create(nameof(OnRightTwoCommand), typeof(ICommand), typeof(Header), default, BindingMode.TwoWay);

    public static readonly BindableProperty IconRightThreeProperty = BindableProperty.Create(nameof(IconRightThree), typeof(string), typeof(Header), default, BindingMode.TwoWay);
    public static readonly BindableProperty OnRightThreeCommandProperty = BindableProperty.Create(nameof(OnRightThreeCommand), typeof(ICommand), typeof(Header), default, BindingMode.TwoWay);
    
    public static readonly BindableProperty PrimaryTextProperty = BindableProperty.Create(nameof(PrimaryText), typeof(string), typeof(Header), default, BindingMode.TwoWay);
    public static readonly BindableProperty SecondaryTextProperty = BindableProperty.Create(nameof(SecondaryText), typeof(string), typeof(Header), default, BindingMode.TwoWay);
    
    /// <summary>
    /// Unlike every other property, ShowLine starts as true, so the line stays on unless a consumer
    /// sets it to false.
    /// </summary>
    public static readonly BindableProperty ShowLineProperty = BindableProperty.Create(nameof(ShowLine), typeof(bool), typeof(Header), true, BindingMode.TwoWay);


    public Header()
    {
        // Loads the view's XAML markup into this instance.
        InitializeComponent();
    }
    
    public bool ShowLine
    {
        // When nothing has been set, GetValue returns the registered default, so this reads true
        // on a fresh header.
        get => (bool) GetValue(ShowLineProperty);
        set => SetValue(ShowLineProperty, value);
    }

    public string IconLeft
    {
        get => (string) GetValue(IconLeftProperty);
        set => SetValue(IconLeftProperty, value);
    }

    /// <summary>
    /// Typed as ICommand, so any implementation can be bound here.
    /// </summary>
    public ICommand OnBackButtonCommand
    {
        get => (ICommand) GetValue(OnBackButtonCommandProperty);
        set => SetValue(OnBackButtonCommandProperty, value);
    }

    public string IconRightOne
    {
        get => (string) GetValue(IconRightOneProperty);
        set => SetValue(IconRightOneProperty, value);
    }

    public ICommand OnRightOneCommand
    {
        get => (ICommand) GetValue(OnRightOneCommandProperty);
        set => SetValue(OnRightOneCommandProperty, value);
    }

    public string IconRightTwo
    {
        get => (string) GetValue(IconRightTwoProperty);
        set => SetValue(IconRightTwoProperty, value);
    }

    public ICommand OnRightTwoCommand
    {
        get => (ICommand) GetValue(OnRightTwoCommandProperty);
        set => SetValue(OnRightTwoCommandProperty, value);
    }

    public string IconRightThree
    {
        get => (string) GetValue(IconRightThreeProperty);
        set => SetValue(IconRightThreeProperty, value);
    }

    public ICommand OnRightThreeCommand
    {
        get => (ICommand) GetValue(OnRightThreeCommandProperty);
        set => SetValue(OnRightThreeCommandProperty,value);
    }

    public string PrimaryText
    {
        get => (string) GetValue(PrimaryTextProperty);
        set => SetValue(PrimaryTextProperty, value);
    }

    /// <summary>
    /// SecondaryText has its own store, separate from PrimaryText; setting one never changes the
    /// other.
    /// </summary>
    public string SecondaryText
    {
        get => (string) GetValue(SecondaryTextProperty);
        set => SetValue(SecondaryTextProperty, value);
    }
}
