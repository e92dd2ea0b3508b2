/*
 * Defines validation contracts: one rule tests a single generic value, while the dependent check
 * compares two values, each passed with its type.
 */
using System;

namespace TalsaTix.Core.Validation;

/// <summary>
/// 验证器
/// </summary>
public interface IValidationRule
{
    string? Message { get; }
    bool IsValid<T>(T value);
}

/// <summary>
/// 依赖验证器
/// </summary>
public interface IDependentValidatorAttribute
{
    string DependentPropertyName { get; }
    bool IsValid(Type propertyTypeLeft, object left, Type propertyTypeRight, object right);
}
