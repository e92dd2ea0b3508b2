/*
 * Validation is driven by reflection and cached per type. The first time a runtime type is seen,
 * Build collects its ruled public properties, resolving each dependent rule's named property, and
 * its parameterless bool methods marked ValidationFunction. Validate then runs every attribute on
 * its property value and invokes every function, collecting all failures instead of stopping at
 * the first. ValidateEntities merges the failures of all entities, so one exception reports the
 * whole batch.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace TalsaTix.Core.Validation;

/// <summary>
/// Runs the ValidatorAttribute rules on an entity's properties (dependent rules get the named
/// other property as right side) and its [ValidationFunction] methods; throws ValidationException
/// with every failure message when any fails.
/// </summary>
public static class Validator
{
    /// <summary>
    /// Keyed by runtime type, not T, so a derived entity passed as its base type gets its own
    /// rules. Under a race, GetOrAdd may run Build twice for one type, but only one result is kept.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, (PropertyValidator[] Properties, (MethodInfo Method, ValidationFunctionAttribute Attribute)[] Functions)> Validators = new();

    public static void ValidateEntity<T>(T entity)
    {
        var result = Validate(entity);
        if (!result.IsValid)
            throw new ValidationException(result.ToString());
    }

    /// <summary>
    /// An empty list gives no failures and no exception. A null entity throws ArgumentNullException
    /// from Validate, and later entities are not checked.
    /// </summary>
    public static void ValidateEntities<T>(IList<T> entities)
    {
        var result = new ValidationResult();
        foreach (var entity in entities)
            result.Failures.AddRange(Validate(entity).Failures);
        if (!result.IsValid)
            throw new ValidationException(result.ToString());
    }

    private static ValidationResult Validate<T>(T entity)
    {
        ArgumentNullException.ThrowIfNull(entity);
        var result = new ValidationResult();
        var (properties, functions) = Validators.GetOrAdd(entity.GetType(), Build);
        foreach (var property in properties)
        {
            var value = property.GetPropertyValue(entity);
            foreach (var attribute in property.Attribute)
            {
                // Dependent rules get both types and values, for example EndDate checked against
                // StartDate on the same entity. The dictionary lookup finds its key because Build
                // filled it from these same attributes.
                var valid = attribute is IDependentValidatorAttribute dependent
                    ? dependent.IsValid(property.Type, value,
                        property.DependentProperties[dependent.DependentPropertyName].PropertyType,
                        property.DependentProperties[dependent.DependentPropertyName].GetValue(entity))
                    : attribute.IsValid(property.Type, value);
                // The rule name is the attribute class name with "Attribute" removed
                // (RequiredAttribute becomes Required), and <property_name> in the message becomes
                // the property's name.
                if (!valid)
                    result.Failures.Add(new ValidationFailure(attribute.GetType().Name.Replace("Attribute", ""),
                        property.PropertyInfo.Name, attribute.Message.Replace("<property_name>", property.PropertyInfo.Name)));
            }
        }

        foreach (var (method, attribute) in functions)
        {
            // A false return adds a failure named ValidationFunction with <method_name> filled in.
            // An exception thrown inside the method arrives wrapped in TargetInvocationException.
            if (!(bool)method.Invoke(entity, null)!)
                result.Failures.Add(new ValidationFailure(nameof(ValidationFunctionAttribute).Replace("Attribute", ""),
                    method.Name, attribute.Message.Replace("<method_name>", method.Name)));
        }

        return result;
    }

    private static (PropertyValidator[], (MethodInfo, ValidationFunctionAttribute)[]) Build(Type type)
    {
        // Only readable, non-indexed public properties are considered, including inherited
        // attributes, and those without a ValidatorAttribute are dropped. A dependent name may
        // point at a non-public property. A name that matches none throws
        // InvalidOperationException at the first validation of that type.
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .Select(p => new PropertyValidator
            {
                PropertyInfo = p,
                Type = p.PropertyType,
                Attribute = p.GetCustomAttributes<ValidatorAttribute>(true).ToArray(),
                GetPropertyValue = p.GetValue,
                DependentProperties = p.GetCustomAttributes(true).OfType<IDependentValidatorAttribute>()
                    .Select(d => d.DependentPropertyName).Distinct()
                    .ToDictionary(n => n, n => type.GetProperty(n, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                        ?? throw new InvalidOperationException($"{type.Name}.{p.Name} depends on missing property {n}."))
            })
            .Where(p => p.Attribute.Length > 0)
            .ToArray();

        // Non-public methods count as well. Unmarked methods, and bool methods that take
        // parameters, are ignored even when marked.
        var functions = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m => m.ReturnType == typeof(bool) && m.GetParameters().Length == 0)
            .Select(m => (m, m.GetCustomAttribute<ValidationFunctionAttribute>(true)))
            .Where(f => f.Item2 != null)
            .ToArray();

        return (properties, functions);
    }
}
