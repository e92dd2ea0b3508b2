using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Validation.Interfaces;

namespace ValroLio.Mobile.Core.Validation;

/// <summary>
/// Type of validation
/// </summary>
/// <typeparam name="T">Type of validation</typeparam>
public class ValidatableObject<T> : ObservableObject, IValidatable
{
    private List<string> _errors;
    private bool _isValid;
    private T? _value;
    private Action? _onChange;

    public List<IValidationRule<T>> Validations { get; } = new();

    /// <summary>
    /// An optional field starts valid so that an untouched form does not report it as an error;
    /// required fields start invalid until validated.
    /// </summary>
    public ValidatableObject(Action? onChange = null, bool isOptional = false)
    {
        _errors = new List<string>();
        _onChange = onChange;
        if (isOptional)
        {
            // Start off valid
            _isValid = true;
        }

        UnFocusedCommand = new Command(OnUnFocused);
    }

    /// <summary>
    /// Event that is called whenthe element is unfocused
    /// </summary>
    public ICommand UnFocusedCommand { get; }

    /// <summary>
    /// When validation fails, contains a list of the errors
    /// </summary>
    public List<string>? Errors
    {
        get => _errors;
        private set
        {
            // ErrorMessage is derived from Errors, so its change must be announced whenever Errors
            // is replaced.
            SetProperty(ref _errors, value);
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    /// <summary>
    /// When validation fails, contains the first error message
    /// </summary>
    public string? ErrorMessage => Errors?.Any() != true ? null : Errors.First();

    /// <summary>
    /// True if the value is valid, false otherwise
    /// </summary>
    public bool IsValid
    {
        get => _isValid;
        private set => SetProperty(ref _isValid, value);
    }

    /// <summary>
    /// The value of the validatable object
    /// </summary>
    public T? Value
    {
        get => _value;
        set
        {
            // Validation and the change callback run on every set, even when the new value equals
            // the old one.
            SetProperty(ref _value, value);
            Validate();
            _onChange?.Invoke();
        }
    }

    /// <summary>
    /// Validates the current value by iterating through all the rules and checks if they
    /// all pass and adding a validation error message for each rule that fails.
    /// </summary>
    public bool Validate()
    {
        // Every rule is checked, not just until the first failure, so Errors holds one message per
        // failed rule in the order the rules were added.
        Errors =
            Validations?
                .Where(v => !v.Check(Value))
                .Select(v => v.ValidationMessage)
                .ToList()
            ?? new List<string>();

        IsValid = !Errors.Any();

        return IsValid;
    }

    public void OnUnFocused()
    {
        Validate();
    }

    /// <summary>
    /// Sets the value to a new value (resetting the other values to initial).
    /// </summary>
    /// <param name="newValue">The incoming value</param>
    public void Reset(T newValue)
    {
        // Setting Value validates, so the errors and validity are then overwritten to clear what
        // that validation produced; the object ends invalid even if the value passes.
        Value = newValue;
        Errors = new List<string>();
        IsValid = false;
    }

    public void AddValidator(IValidationRule<T> validator) => Validations.Add(validator);
}
