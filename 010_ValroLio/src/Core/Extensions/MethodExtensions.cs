using System.Reflection;

namespace ValroLio.Core.Extensions;

public static class MethodExtensions
{
    /// <summary>
    /// Checks to see if a method has been overridden on a derived type.
    /// See https://stackoverflow.com/questions/5411694/how-to-know-if-a-method-is-overridden-using-reflection
    /// </summary>
    /// <param name="derivedType">The derived type, to check for the override.</param>
    /// <param name="methodName">The name of the method, to check for an override.</param>
    /// <param name="baseType">The base type, the method may have been overridden on.</param>
    /// <returns><see cref="bool" /> indicating whether the method has actually been overridden.</returns>
    public static bool IsMethodOverridden(this Type derivedType, string methodName, Type baseType)
    {
        // Instance members only, public and non-public; static methods are never found.
        const BindingFlags flags = BindingFlags.Instance |
            BindingFlags.NonPublic |
            BindingFlags.Public;
        // GetMethod throws AmbiguousMatchException if the name has overloads.
        var m1 = derivedType.GetMethod(methodName, flags);
        var m2 = baseType.GetMethod(methodName, flags);
        // A method missing on either type counts as not overridden.
        if (m1 == null || m2 == null)
            return false;
        // An override is declared on the derived type, while an inherited method reports the base
        // type as its declarer.
        return m1.DeclaringType != m2.DeclaringType;
    }
}
