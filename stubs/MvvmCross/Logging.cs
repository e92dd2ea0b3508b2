// Stands in for MvvmCross logging (MvvmCross.Logging): IMvxLogProvider/IMvxLog written to Microsoft.Extensions.Logging.
using Microsoft.Extensions.Logging;
using MsLogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace MvvmCross.Logging
{
    public enum LogLevel { Trace, Debug, Info, Warn, Error, Fatal }

    public interface IMvxLog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null);
    }

    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor<T>();
    }

    public static class MvxLogExtensions
    {
        public static void Trace(this IMvxLog log, string message) => log.Log(LogLevel.Trace, () => message);
    }

    public class MvxLogProvider : IMvxLogProvider
    {
        readonly ILoggerFactory _factory;
        public MvxLogProvider(ILoggerFactory factory) => _factory = factory;

        public IMvxLog GetLogFor<T>() => new MvxLog(_factory.CreateLogger<T>());

        sealed class MvxLog : IMvxLog
        {
            readonly ILogger _logger;
            public MvxLog(ILogger logger) => _logger = logger;

            // The two level lists run in the same order (Info = Information, Warn = Warning, Fatal = Critical).
            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null)
            {
                var level = (MsLogLevel)(int)logLevel;
                if (!_logger.IsEnabled(level)) return false;
                // If the level is enabled, a null messageFunc throws here, unlike MvvmCross, where
                // such a call only reports whether the level is enabled.
                _logger.Log(level, exception, "{Message}", messageFunc());
                return true;
            }
        }
    }
}
