/*
 * Holds the read-only settings for LogEntryCompactFormatter: the app and machine names written
 * into each entry, whether inner exceptions are followed, and which properties go into @od.
 */
namespace ValroLio.Mobile.Logging.Formatters;

public class LogEntryCompactFormatterOptions
{
	/// <summary>
	/// Supplies a new empty include list, so no extra properties are written.
	/// </summary>
	public LogEntryCompactFormatterOptions(string appName, string machine, bool logInnerExceptions = true) : 
		this(appName, machine, new List<string>(), logInnerExceptions)
	{ }

	public LogEntryCompactFormatterOptions(string appName, string machine, List<string> includeProperties, bool logInnerExceptions = true)
	{
		AppName = appName;
		Machine = machine;
		LogInnerExceptions = logInnerExceptions;
		IncludeProperties = includeProperties;
	}

	public string AppName { get; }
    public string Machine { get; }
    public bool LogInnerExceptions { get; }
	public List<string> IncludeProperties { get; }
}
