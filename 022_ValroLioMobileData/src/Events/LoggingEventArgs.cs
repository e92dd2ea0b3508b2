using Microsoft.Extensions.Logging;

namespace ValroLio.Mobile.Data.Events
{
    /// <summary>
    /// Log event arguments.
    /// </summary>
    /// <seealso cref="EventArgs" />
    public class LoggingEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="level">The log level.</param>
        public LoggingEventArgs(string message, LogLevel level)
        {
            // Message and LogLevel are assigned only here. Their private setters keep them fixed
            // for the lifetime of the event. Message is stored as given, without a null check, so
            // handlers should not assume it holds text.
            this.Message = message;
            this.LogLevel = level;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; private set; }
        /// <summary>
        /// Gets the log level.
        /// </summary>
        /// <value>
        /// The log level.
        /// </value>
        public LogLevel LogLevel { get; private set; }
    }
}
