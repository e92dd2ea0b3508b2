/*
 * Wraps asynchronous work in one error path for manager subclasses. Each CheckForErrorsAsync
 * overload awaits the supplied delegate. An unauthorized exception goes to the authentication
 * manager to rerun that delegate; any other exception is reported through ErrorHandler and
 * swallowed. The generic overload then returns a fallback value, and both overloads run their
 * cleanup callbacks in finally, even after a rerun.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using System.Threading.Tasks;
using System;
using System.Runtime.CompilerServices;

namespace TalsaTix.Fleet.Core.Managers
{
    public abstract class BaseManager
    {
        IAuthenticationManager _authManager { get; set; }
        protected BaseManager(IAuthenticationManager authManager)
        {
            _authManager = authManager;
        }

        /// <summary>
        /// On a handled error the result is errorResult only when nonDefaultResultOnError is set,
        /// otherwise defaultReturn. Setting showErrorAndExit shows the error even when showError is
        /// false.
        /// </summary>
        protected async Task<TResult> CheckForErrorsAsync<TResult>(Func<Task<TResult>> func, string errorTitle, bool nonDefaultResultOnError = false, TResult errorResult = default, bool showError = true, Func<Task> finallyFunc = null, [CallerMemberName] string methodName = default,
            bool fetchFromApi = true, string fName = null, bool showErrorAndExit = false, Action onFinally = null, bool resetIsBusy = false, TResult defaultReturn = default)
        {
            try
            {
                return await func().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                if (ex is TalsaTixMobileUnauthorizedException && fetchFromApi)
                {
                    // ResumeSession returns a task whose result is itself the rerun task, hence
                    // the double await. An exception from the rerun is not caught here and reaches
                    // the caller.
                    return await (await _authManager.ResumeSession<Task<TResult>>(() => func()).ConfigureAwait(false));
                }
                // The report names the concrete subclass and uses fName when given, otherwise the
                // caller's member name.
                ErrorHandler.HandleError(string.IsNullOrEmpty(errorTitle) ? "An error has occurred." : errorTitle, ex, this.GetType().ToString(), fName ?? methodName, showError || showErrorAndExit);

                if (nonDefaultResultOnError)
                {
                    return errorResult;
                }

                return defaultReturn;
            }
            finally
            {
                if (finallyFunc != null)
                {
                    await finallyFunc();
                }
                onFinally?.Invoke();
            }

        }

        protected async Task CheckForErrorsAsync(Func<Task> func, string errorTitle, bool showError = true, Func<Task> finallyFunc = null, [CallerMemberName] string methodName = default, bool fetchFromApi = true, string fName = null)
        {
            try
            {
                await func().ConfigureAwait(false); 
            }
            catch (Exception ex)
            {
                if (ex is TalsaTixMobileUnauthorizedException && fetchFromApi)
                {
                    // The return skips error reporting, but the finally block still runs
                    // finallyFunc afterwards.
                    await (await _authManager.ResumeSession<Task>(() => func()).ConfigureAwait(false));
                    return;
                }
                ErrorHandler.HandleError(string.IsNullOrEmpty(errorTitle) ? "An error has occurred." : errorTitle, ex, this.GetType().ToString(), fName ?? methodName, showError);
            }
            finally
            {
                if (finallyFunc != null)
                {
                    await finallyFunc();
                }
            }

        }
    }
}
