// Stands in for nothing outside: the attribute the .NET runtime reads (by name) to let the assembly carrying it use
// the named assembly's internals; the device stand-in puts it on the assembly it makes at run time.
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
sealed class IgnoresAccessChecksToAttribute(string assemblyName) : Attribute
{
    public string AssemblyName { get; } = assemblyName;
}
