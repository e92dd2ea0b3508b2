/*
 * Turns a reflected method into a cached delegate whose parameters and return value are typed as
 * object. Callers that know the types only at run time can then call it without reflection on each
 * call. Each public overload builds a key from the method and the requested types. On a miss it
 * finds a private generic helper by name, closes it over those types and invokes it once. The
 * helper creates the strongly typed delegate and wraps it in a lambda that casts each object
 * argument. Generic methods are closed over the requested types first, and every result goes
 * through the shared Cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace TalsaTix.Core.Delegates
{
    public static class DelegateExtensions
    {
        #region void methods 

        /// <summary>
        /// An instance method bound this way gives an open-instance delegate: the target object is
        /// passed as the first argument on each call rather than captured.
        /// </summary>
        public static Action<TTarget> GetDelegateForVoidMethod<TTarget>(this MethodInfo method) where TTarget : class
        {
            // This uses the same method key as GetDelegateForStaticVoidMethod<TTarget> for the
            // same method. The delegate-type prefix added in Cache keeps the two entries apart.
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget)),
                () => (Action<TTarget>)method.CreateDelegate(typeof(Action<TTarget>)));
        }

        public static Action<TTarget, object> GetDelegateForVoidMethod<TTarget, TParam1>(
             this MethodInfo method) where TTarget : class
        {
            // The generic overloads only turn their type arguments into Type values, so they share
            // cache entries with the Type-based overload that builds the same key.
            return GetDelegateForVoidMethod<TTarget>(method, typeof(TParam1));
        }

        public static Action<TTarget, object> GetDelegateForVoidMethod<TTarget>(
            this MethodInfo method, Type param1Type) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type),
                () => {
                    // The helper is found by its name as a string. Renaming a helper without
                    // changing this string makes GetMethod return null and the call fail.
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForVoidMethodHelper1", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(typeof(TTarget), param1Type);

                    // The key was already built from the open method, so each set of requested
                    // types gets its own entry. The captured variable is reassigned only on a
                    // cache miss, inside the cache lock.
                    method = MakeGenericMethodIfNecessary(method, param1Type, null);

                    // Invoke wraps any exception the helper throws, such as CreateDelegate
                    // rejecting a signature mismatch, in TargetInvocationException. Nothing is
                    // cached then, so a later call tries again.
                    return (Action<TTarget, object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        private static Action<TTarget, object> GetDelegateForVoidMethodHelper1<TTarget, TParam1>(
            MethodInfo method) where TTarget : class
        {
            // CreateDelegate needs TParam1 to match the method's parameter type; the typed
            // delegate is built once and kept inside the returned closure.
            var target = (Action<TTarget, TParam1>)method.CreateDelegate(typeof(Action<TTarget, TParam1>));

            // For a value-type parameter the cast unboxes, so an int parameter needs a boxed int.
            // Passing null or a boxed long throws when the wrapper is called.
            return (TTarget t, object param1) => { target(t, (TParam1)param1); };
        }

        public static Action<TTarget, object, object> GetDelegateForVoidMethod<TTarget, TParam1, TParam2>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForVoidMethod<TTarget>(method, typeof(TParam1), typeof(TParam2));
        }

        public static Action<TTarget, object, object> GetDelegateForVoidMethod<TTarget>(
            this MethodInfo method, Type param1Type, Type param2Type) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type, param2Type),
               () => {
                   var helperMethod = typeof(DelegateExtensions)
                       .GetTypeInfo()
                       .GetMethod("GetDelegateForVoidMethodHelper2", BindingFlags.NonPublic | BindingFlags.Static)
                       .MakeGenericMethod(typeof(TTarget), param1Type, param2Type);

                   // A null return type sends the call to the four-argument overload and tells it
                   // that no type argument comes from the return value.
                   method = MakeGenericMethodIfNecessary(method, param1Type, param2Type, null);

                   return (Action<TTarget, object, object>)helperMethod.Invoke(null, new object[] { method });
               });
        }

        private static Action<TTarget, object, object> GetDelegateForVoidMethodHelper2<TTarget, TParam1, TParam2>(
            MethodInfo method) where TTarget : class
        {
            Action<TTarget, TParam1, TParam2> target
                = (Action<TTarget, TParam1, TParam2>)method.CreateDelegate(typeof(Action<TTarget, TParam1, TParam2>));

            // Arguments are cast in order, so param1 and param2 must fit the method's first and
            // second parameters.
            return (TTarget t, object param1, object param2) => { target(t, (TParam1)param1, (TParam2)param2); };
        }

        /// <summary>
        /// TTarget only separates cache entries here; the delegate takes no target.
        /// </summary>
        public static Action GetDelegateForStaticVoidMethod<TTarget>(
             this MethodInfo method) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget)),
                () => (Action)method.CreateDelegate(typeof(Action)));
        }

        public static Action<object> GetDelegateForStaticVoidMethod<TTarget, TParam1>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForStaticVoidMethod<TTarget>(method, typeof(TParam1));
        }

        public static Action<object> GetDelegateForStaticVoidMethod<TTarget>(
            this MethodInfo method, Type param1Type) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type),
                () => {
                    // Static helpers take no target type, so only the parameter types close the
                    // helper.
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForStaticVoidMethodHelper1", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(param1Type);

                    method = MakeGenericMethodIfNecessary(method, param1Type, null);

                    return (Action<object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        private static Action<object> GetDelegateForStaticVoidMethodHelper1<TParam1>(
            MethodInfo method)
        {
            var target = (Action<TParam1>)method.CreateDelegate(typeof(Action<TParam1>));

            return (object param1) => { target((TParam1)param1); };
        }

        public static Action<object, object> GetDelegateForStaticVoidMethod<TTarget, TParam1, TParam2>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForStaticVoidMethod<TTarget>(method, typeof(TParam1), typeof(TParam2));
        }

        public static Action<object, object> GetDelegateForStaticVoidMethod<TTarget>(
            this MethodInfo method, Type param1Type, Type param2Type) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type, param2Type),
                () => {
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForStaticVoidMethodHelper2", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(param1Type, param2Type);

                    method = MakeGenericMethodIfNecessary(method, param1Type, param2Type, null);

                    return (Action<object, object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        private static Action<object, object> GetDelegateForStaticVoidMethodHelper2<TParam1, TParam2>(
            MethodInfo method)
        {
            Action<TParam1, TParam2> target
                = (Action<TParam1, TParam2>)method.CreateDelegate(typeof(Action<TParam1, TParam2>));

            return (object param1, object param2) => { target((TParam1)param1, (TParam2)param2); };
        }
        #endregion

        #region methods with return value

        /// <summary>
        /// Return types bind under delegate variance: a method returning string binds to Func&lt;T,
        /// object&gt;, but one returning int does not.
        /// </summary>
        public static Func<TTarget, TReturn> GetDelegateForMethod<TTarget, TReturn>(
                this MethodInfo method) where TTarget : class
        {
            // TReturn fills the first-parameter slot of MethodKey, so the key text ends like that
            // of a one-parameter method. The Func prefix in Cache keeps it apart from a void entry
            // with the same type.
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), typeof(TReturn)),
                () => (Func<TTarget, TReturn>)method.CreateDelegate(typeof(Func<TTarget, TReturn>)));
        }

        public static Func<TTarget, object, object> GetDelegateForMethod<TTarget, TParam1, TReturn>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForMethod<TTarget>(method, typeof(TParam1), typeof(TReturn));
        }

        public static Func<TTarget, object, object> GetDelegateForMethod<TTarget>(
            this MethodInfo method, Type param1Type, Type returnType) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type, returnType),
                () => {
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForMethodHelper1", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(typeof(TTarget), param1Type, returnType);

                    // Here the return type is passed too, so a generic return type is closed as
                    // well, and it comes first in the type-argument list.
                    method = MakeGenericMethodIfNecessary(method, param1Type, returnType);

                    return (Func<TTarget, object, object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        /// <summary>
        /// The type arguments are the runtime types the caller passed to MakeGenericMethod, so this
        /// typed delegate has exactly the requested signature.
        /// </summary>
        private static Func<TTarget, object, object> GetDelegateForMethodHelper1<TTarget, TParam1, TReturn>(
            MethodInfo method) where TTarget : class
        {
            Func<TTarget, TParam1, TReturn> target = (Func<TTarget, TParam1, TReturn>)method.CreateDelegate(typeof(Func<TTarget, TParam1, TReturn>));

            // A value-type result is boxed when it is returned as object.
            return (TTarget t, object param) => target(t, (TParam1)param);
        }

        public static Func<TTarget, object, object, object> GetDelegateForMethod<TTarget, TParam1, TParam2, TReturn>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForMethod<TTarget>(method, typeof(TParam1), typeof(TParam2), typeof(TReturn));
        }

        public static Func<TTarget, object, object, object> GetDelegateForMethod<TTarget>(
            this MethodInfo method, Type param1Type, Type param2Type, Type returnType) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type, param2Type, returnType),
                () => {
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForMethodHelper2", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(typeof(TTarget), param1Type, param2Type, returnType);

                    method = MakeGenericMethodIfNecessary(method, param1Type, param2Type, returnType);

                    return (Func<TTarget, object, object, object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        private static Func<TTarget, object, object, object> GetDelegateForMethodHelper2<TTarget, TParam1, TParam2, TReturn>(
            MethodInfo method) where TTarget : class
        {
            Func<TTarget, TParam1, TParam2, TReturn> target
                = (Func<TTarget, TParam1, TParam2, TReturn>)method.CreateDelegate(typeof(Func<TTarget, TParam1, TParam2, TReturn>));

            return (TTarget t, object param1, object param2) => target(t, (TParam1)param1, (TParam2)param2);
        }

        public static Func<TReturn> GetDelegateForStaticMethod<TTarget, TReturn>(
                this MethodInfo method) where TTarget : class
        {
            // TTarget only separates cache entries; the returned Func takes no arguments.
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), typeof(TReturn)),
                () => (Func<TReturn>)method.CreateDelegate(typeof(Func<TReturn>)));
        }

        public static Func<object, object> GetDelegateForStaticMethod<TTarget, TParam1, TReturn>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForStaticMethod<TTarget>(method, typeof(TParam1), typeof(TReturn));
        }

        public static Func<object, object> GetDelegateForStaticMethod<TTarget>(
            this MethodInfo method, Type param1Type, Type returnType) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type, returnType),
                () => {
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForStaticMethodHelper1", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(param1Type, returnType);

                    method = MakeGenericMethodIfNecessary(method, param1Type, returnType);

                    return (Func<object, object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        /// <summary>
        /// Only the single argument is cast, and a value-type result is boxed on return.
        /// </summary>
        private static Func<object, object> GetDelegateForStaticMethodHelper1<TParam1, TReturn>(
            MethodInfo method)
        {
            Func<TParam1, TReturn> target
                = (Func<TParam1, TReturn>)method.CreateDelegate(typeof(Func<TParam1, TReturn>));

            return (object param1) => target((TParam1)param1);
        }

        public static Func<object, object, object> GetDelegateForStaticMethod<TTarget, TParam1, TParam2, TReturn>(
             this MethodInfo method) where TTarget : class
        {
            return GetDelegateForStaticMethod<TTarget>(method, typeof(TParam1), typeof(TParam2), typeof(TReturn));
        }

        public static Func<object, object, object> GetDelegateForStaticMethod<TTarget>(
            this MethodInfo method, Type param1Type, Type param2Type, Type returnType) where TTarget : class
        {
            return Cache.GetOrAdd(
                MethodKey(method, typeof(TTarget), param1Type, param2Type, returnType),
                () => {
                    var helperMethod = typeof(DelegateExtensions)
                        .GetTypeInfo()
                        .GetMethod("GetDelegateForStaticMethodHelper2", BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(param1Type, param2Type, returnType);

                    method = MakeGenericMethodIfNecessary(method, param1Type, param2Type, returnType);

                    return (Func<object, object, object>)helperMethod.Invoke(null, new object[] { method });
                });
        }

        private static Func<object, object, object> GetDelegateForStaticMethodHelper2<TParam1, TParam2, TReturn>(
            MethodInfo method)
        {
            Func<TParam1, TParam2, TReturn> target
                = (Func<TParam1, TParam2, TReturn>)method.CreateDelegate(typeof(Func<TParam1, TParam2, TReturn>));

            return (object param1, object param2) => target((TParam1)param1, (TParam2)param2);
        }
        #endregion

        #region private implementation

        /// <summary>
        /// The key uses the assembly-qualified names of the target type and the declaring type and
        /// the full method signature, so overloads map to different keys. The requested types
        /// follow, for example "(System.Int32)=&gt;System.String".
        /// </summary>
        private static string MethodKey(
            MethodInfo method,
            Type targetType,
            Type param1Type = null,
            Type param2Type = null,
            Type returnType = null)
        {
            // Both checks run before any cache lookup, so a null method or target type throws
            // ArgumentNullException straight away.
            if (method == null) throw new ArgumentNullException(nameof(method));
            if (targetType == null) throw new ArgumentNullException(nameof(targetType));

            var methodKey = new StringBuilder();
            methodKey.Append(targetType.AssemblyQualifiedName);
            methodKey.Append(".");
            // A method with no declaring type adds nothing between the two dots.
            methodKey.Append(method.DeclaringType?.AssemblyQualifiedName);
            methodKey.Append(".");
            // MethodInfo.ToString gives the return type, name and parameter types, so overloads
            // with the same name produce different text.
            methodKey.Append(method.ToString());
            methodKey.Append("(");
            // Parameter and return types are written with FullName, without the assembly, unlike
            // the two leading type names.
            if (param1Type != null) methodKey.Append(param1Type.FullName);
            if (param2Type != null)
            {
                methodKey.Append(",");
                methodKey.Append(param2Type.FullName);
            }
            methodKey.Append(")");
            if (returnType != null)
            {
                methodKey.Append("=>");
                methodKey.Append(returnType.FullName);
            }
            return methodKey.ToString();
        }

        /// <summary>
        /// Closes a generic method definition over the requested types; non-generic methods pass
        /// through unchanged. It reads parameters[0], so a generic method needs at least one
        /// parameter. Only a parameter typed as a bare type parameter counts, so one typed as
        /// List&lt;T&gt; adds no argument.
        /// </summary>
        private static MethodInfo MakeGenericMethodIfNecessary(MethodInfo method, Type param1Type, Type returnType)
        {
            if (!method.IsGenericMethod) return method;

            var parameters = method.GetParameters();
            var typeParameters = new List<Type>();

            // If the return type and the parameter are the same generic parameter, the type is
            // added only once.
            if (returnType != null && method.ReturnType.IsGenericParameter) typeParameters.Add(returnType);
            // For T Echo<T>(T x) with int and int, the return adds int and the parameter is
            // skipped as the same T, so the result is Echo<int>.
            if (parameters[0].ParameterType.IsGenericParameter
                && !(returnType != null && parameters[0].ParameterType == method.ReturnType)) typeParameters.Add(param1Type);
            // The arguments go in by position, so they line up with the method's type parameters
            // when those are declared in the order return, first parameter, second parameter.
            return method.MakeGenericMethod(typeParameters.ToArray());
        }

        private static MethodInfo MakeGenericMethodIfNecessary(MethodInfo method,
            Type param1Type, Type param2Type,     Type returnType)
        {
            if (!method.IsGenericMethod) return method;

            var parameters     = method.GetParameters();
            var typeParameters = new List<Type>();
            if (returnType != null && method.ReturnType.IsGenericParameter) typeParameters.Add(returnType);
            if (parameters[0].ParameterType.IsGenericParameter
                && !(returnType != null && parameters[0].ParameterType == method.ReturnType)) typeParameters.Add(param1Type);
            // The second parameter is skipped when it repeats the first or the return type. For T
            // Max<T>(T a, T b) with int, int, int, only one int is added, giving Max<int>.
            if (parameters[1].ParameterType.IsGenericParameter && parameters[1].ParameterType != parameters[0].ParameterType
                && !(returnType != null && parameters[1].ParameterType == method.ReturnType)) typeParameters.Add(param2Type);
            return method.MakeGenericMethod(typeParameters.ToArray());
        }

        /// <summary>
        /// Reads and writes both happen inside the lock.
        /// </summary>
        private static class Cache
        {
            /// <summary>
            /// Holds every delegate this class builds for the life of the process; no entry is ever
            /// removed.
            /// </summary>
            private static readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

            public static T GetOrAdd<T>(string key, Func<T> createFunction)
            {
                // Prefixing the delegate type lets one method key hold different delegate shapes,
                // such as Action<TTarget> and Action for the same method and target type.
                key = typeof(T).AssemblyQualifiedName + "|" + key;
                // Because the factory runs under the lock, two threads asking for the same key
                // build the delegate only once, and all lookups take turns.
                lock (_cache)
                {
                    if (_cache.TryGetValue(key, out var value))
                    {
                        // The cast cannot fail for a stored value, because the prefix ties each
                        // key to a single T.
                        return (T)value;
                    }

                    // The factory runs inside the lock, only when the key is not yet stored.
                    value = createFunction();
                    _cache[key] = value;
                    return (T)value;
                }
            }
        }
        #endregion
    }
}
