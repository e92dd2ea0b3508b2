// Stands in for Mono.Android's Java interop types: Java.Lang, Java.IO, Android.Runtime.
namespace Java.Lang
{
    public class Object : global::Android.Runtime.IJavaObject, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) => Handle = handle;
        public IntPtr Handle { get; }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Nothing is released here, unlike Mono.Android, where disposing frees the object's JNI
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string? message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string? message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File(string pathname) : Java.Lang.Object
    {
        public string Path { get; } = pathname;
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public override string ToString() => Path;
    }
}

namespace Android.Runtime
{
    public interface IJavaObject { IntPtr Handle { get; } }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        public static TResult? JavaCast<TResult>(this IJavaObject? instance) where TResult : class, IJavaObject => (TResult?)instance;
    }

    public class RaiseThrowableEventArgs(System.Exception exception) : EventArgs
    {
        public System.Exception Exception { get; } = exception;
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs>? UnhandledExceptionRaiser;

        // An exception leaving a callback the platform made is offered here; true when a handler marked it handled.
        internal static bool Raise(System.Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}
