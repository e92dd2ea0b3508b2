// Stands in for MvvmCross's static IoC (MvvmCross.Mvx, MvvmCross.IoC): registrations, constructor and [MvxInject] property injection.
using System.Collections.Concurrent;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        static readonly ConcurrentDictionary<Type, Func<object>> Factories = new();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => Factories[typeof(TInterface)] = () => instance;

        public static void RegisterSingleton<TInterface>(Func<TInterface> factory) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(factory);
            Factories[typeof(TInterface)] = () => lazy.Value;
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton<TInterface>(() => IoCConstruct<TType>());

        public static void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => Factories[typeof(TFrom)] = () => IoCConstruct(typeof(TTo));

        // An unregistered concrete class is built as IoCConstruct would build it.
        public static T Resolve<T>() where T : class
            => TryResolve<T>(out var found) ? found
            : typeof(T).IsAbstract || typeof(T).IsInterface ? throw new InvalidOperationException($"No registration for {typeof(T)}")
            : IoCConstruct<T>();

        /// <summary>
        /// GetSingleton goes through Resolve, so an unregistered concrete class is built and an
        /// unregistered interface gives InvalidOperationException; in MvvmCross, resolving any
        /// unregistered type throws MvxIoCResolveException.
        /// </summary>
        public static T GetSingleton<T>() where T : class => Resolve<T>();

        public static T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        internal static bool TryResolve<T>(out T found)
        {
            var ok = Factories.TryGetValue(typeof(T), out var factory);
            found = ok ? (T)factory() : default;
            return ok;
        }

        // Takes the public constructor with the most parameters that registrations (or defaults) can fill.
        internal static object IoCConstruct(Type type)
        {
            foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = ctor.GetParameters();
                if (!parameters.All(p => Factories.ContainsKey(p.ParameterType) || p.HasDefaultValue))
                    continue;
                var args = parameters.Select(p => Factories.TryGetValue(p.ParameterType, out var f) ? f() : p.DefaultValue).ToArray();
                var instance = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (property.CanWrite && property.IsDefined(typeof(MvxInjectAttribute), true) && Factories.TryGetValue(property.PropertyType, out var f))
                        property.SetValue(instance, f());
                return instance;
            }
            throw new InvalidOperationException($"No constructor of {type} can be filled from the registrations");
        }
    }
}

namespace MvvmCross.IoC
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MvxInjectAttribute : Attribute { }
}
