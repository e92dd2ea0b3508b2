/*
 * Runs caller-supplied work inside a shared try/catch/finally, so an exception from the work is
 * logged to the console and swallowed instead of reaching the caller. There are async and sync
 * forms, each with or without a result, and the result-returning ones pick a failure value through
 * CreateFallback. On failure the error callback runs first, then the finally callback, and
 * exceptions from either callback are not caught here.
 */
namespace ValroLio.Mobile.Core.Managers
{
    public abstract class TalsaTixManager
    {
        public static void LogException(Exception ex)
        {
            Console.Write(ex);
        }

        /// <summary>
        /// Builds the failure result when no explicit error result is requested: a value type
        /// yields its default, and a class with a public parameterless constructor yields a fresh
        /// instance, for example an empty List&lt;int&gt; rather than null.
        /// </summary>
        private static TResult? CreateFallback<TResult>()
        {
            try
            {
                return (TResult?)Activator.CreateInstance(typeof(TResult));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return default;
            }
        }

        public async Task<TResult?> ExecuteAsync<TResult>(Func<Task<TResult?>> func, bool nonDefaultResultOnError = false, TResult? errorResult = default, Func<Task>? finallyFunc = null, Func<Task>? onErrorFunc = null)
        {
            TResult? value = default;

            try
            {
                // ConfigureAwait(false) means the rest of this method, including both callbacks,
                // may resume off the caller's synchronization context.
                value = await func.Invoke()
                                  .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogException(ex);

                // If onErrorFunc throws, value is never reassigned and that exception escapes
                // after finallyFunc runs.
                if (onErrorFunc != null)
                {
                    await onErrorFunc();
                }

                // Activator.CreateInstance throws for types with no parameterless constructor,
                // such as string; those types fall back to default.
                value = nonDefaultResultOnError ? errorResult : CreateFallback<TResult>();
            }
            finally
            {
                if (finallyFunc != null)
                {
                    await finallyFunc();
                }
            }

            return value;
        }

        public async Task ExecuteAsync(Func<Task> func, Func<Task>? finallyFunc = null, Func<Task>? onErrorFunc = null)
        {
            try
            {
                await func.Invoke()
                          .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogException(ex);

                if (onErrorFunc != null)
                {
                    await onErrorFunc();
                }
            }
            finally
            {
                if (finallyFunc != null)
                {
                    await finallyFunc();
                }
            }
        }

        public TResult? Execute<TResult>(Func<TResult?> func, bool nonDefaultResultOnError = false, TResult? errorResult = default, Action? finallyFunc = null, Action? onErrorFunc = null)
        {
            TResult? result;
            try
            {
                result = func.Invoke();
            }
            catch (Exception ex)
            {
                LogException(ex);

                if (onErrorFunc != null)
                {
                    onErrorFunc();
                }

                // When nonDefaultResultOnError is false, errorResult is ignored: Execute<int>(()
                // => throw ..., false, 5) returns 0, while passing true returns 5.
                result = nonDefaultResultOnError ? errorResult : CreateFallback<TResult>();
            }
            finally
            {
                if (finallyFunc != null)
                {
                    finallyFunc();
                }
            }

            return result;
        }

        public void Execute(Action func, Action? finallyFunc = null, Action? onErrorFunc = null)
        {
            try
            {
                func.Invoke();
            }
            catch (Exception ex)
            {
                LogException(ex);

                if (onErrorFunc != null)
                {
                    onErrorFunc();
                }
            }
            finally
            {
                if (finallyFunc != null)
                {
                    finallyFunc();
                }
            }
        }
    }
}
