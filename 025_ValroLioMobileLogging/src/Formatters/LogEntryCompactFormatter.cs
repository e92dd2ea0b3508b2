/*
 * Turns each Serilog event into one line of compact JSON. The line holds a UTC timestamp, a level
 * (omitted for Information), the rendered message or the exception text, and the app and machine
 * names from the options. It may also hold a Member value and selected properties flattened to
 * strings. Format calls the private writers in a fixed order: the timestamp opens the object, each
 * later writer appends a comma-prefixed field, and Format closes the object itself.
 */
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Json;
using System.Globalization;
using System.Text;

namespace ValroLio.Mobile.Logging.Formatters;

public sealed class LogEntryCompactFormatter : ITextFormatter
{
	readonly JsonValueFormatter jsonValueFormatter;
	private readonly LogEntryCompactFormatterOptions _options;

	public LogEntryCompactFormatter(LogEntryCompactFormatterOptions options)
	{
		ArgumentNullException.ThrowIfNull(options);

		// "$type" is the key this JSON value formatter uses for a structure's type tag when it
		// writes the Member value.
		jsonValueFormatter = new JsonValueFormatter("$type");
		_options = options;
	}

	public void Format(LogEvent logEvent, TextWriter output)
	{
		ArgumentNullException.ThrowIfNull(logEvent);
		ArgumentNullException.ThrowIfNull(output);

		WriteTimestamp(logEvent, output);
		WriteLevel(logEvent, output);
		// When the event carries an exception, the exception text goes into @m in place of the
		// rendered message.
		if (logEvent.Exception == null)
			WriteMessage(logEvent, output);
		else
			// SETDEBUG-177 7-26-2016 - We want to log all of the exceptions for an entry
			WriteExceptionAsMessage(_options.LogInnerExceptions, logEvent, output);
		WriteAppName(_options.AppName, output);
		WriteMachine(_options.Machine, output);
		WriteMember(logEvent, output);
		// Removing Member after it is written keeps it out of @od even if IncludeProperties lists
		// it. This changes the shared event, so anything that reads the event afterwards no longer
		// sees Member.
		logEvent.RemovePropertyIfPresent("Member");

		// SETDEBUG-176 7-25-2016 - Enable extra properties now that we are storing some
		WritePropertiesToOtherData(_options.IncludeProperties, logEvent, output);

		// The closing brace plus a newline keeps each event on exactly one line.
		output.Write('}');
		output.WriteLine();
	}

	static void WriteTimestamp(LogEvent logEvent, TextWriter output)
	{
		// "O" gives the round-trip ISO 8601 form, with seven fractional digits and a trailing Z
		// for UTC.
		output.Write("{\"@t\":\"");
		output.Write(logEvent.Timestamp.UtcDateTime.ToString("O"));
		output.Write("\"");
	}

	static void WriteLevel(LogEvent logEvent, TextWriter output)
	{
		// Information events carry no @l field, so a missing level means Information. Verbose is
		// folded into Debug, and both Error and Fatal become Exception.
		if (logEvent.Level == LogEventLevel.Information)
			return;
		output.Write(",\"@l\":\"");
		output.Write(logEvent.Level switch
		{
			LogEventLevel.Verbose => "Debug",
			LogEventLevel.Debug => "Debug",
			LogEventLevel.Information => "Information",
			LogEventLevel.Warning => "Warning",
			LogEventLevel.Error => "Exception",
			LogEventLevel.Fatal => "Exception",
			_ => throw new ArgumentOutOfRangeException(nameof(logEvent))
		});
		output.Write('"');
	}

	static void WriteMessage(LogEvent logEvent, TextWriter output)
	{
		output.Write(@",""@m"":");
		JsonValueFormatter.WriteQuotedJsonString(logEvent.MessageTemplate.Render(logEvent.Properties, CultureInfo.InvariantCulture), output);
	}

	// SETDEBUG-177 7-26-2016 - We want to log all of the exceptions for an entry
	static void WriteExceptionAsMessage(bool logInnerException, LogEvent logEvent, TextWriter output)
	{
		if (logEvent.Exception == null)
			return;

		StringBuilder exceptionMessages = new StringBuilder();
		// Use a do loop here to get the top level exception and get all of the inner objects
		Exception exception = logEvent.Exception;
		// The do-while always writes the top-level exception, and inner ones follow only when
		// logInnerException is true. For example, an error wrapping one inner exception gives two
		// "EXCEPTION!" blocks, or just one with the flag off.
		do
		{
			exceptionMessages.Append("EXCEPTION! ");
			exceptionMessages.Append(exception.Message);
			exceptionMessages.Append("\r\n\tException Type: ");
			exceptionMessages.Append(exception.GetType().FullName);
			if (!string.IsNullOrEmpty(exception.StackTrace))
			{
				exceptionMessages.Append("\r\n\tStack trace ");
				exceptionMessages.Append(exception.StackTrace);
			}
			exceptionMessages.Append("\r\n");
			exception = exception.InnerException;
		}
		while (logInnerException && (exception != null));

		output.Write(@",""@m"":");
		JsonValueFormatter.WriteQuotedJsonString(exceptionMessages.ToString(), output);
	}

	static void WriteAppName(string appName, TextWriter output)
	{
		output.Write(",\"@a\":\"" + appName + "\"");
	}

	static void WriteMachine(string machine, TextWriter output)
	{
		output.Write(",\"@ma\":\"" + machine + "\"");
	}

	void WriteMember(LogEvent logEvent, TextWriter output)
	{
		if (logEvent.Properties.TryGetValue("Member", out var md))
		{
			output.Write(",\"@me\":");
			jsonValueFormatter.Format(md, output);
		}
	}

	void WritePropertiesToOtherData(List<string> includeFilter, LogEvent logEvent, TextWriter output)
	{
		// Only properties named in the filter are written. With an empty list, such as the one
		// from the three-argument options constructor, no @od field is produced.
		var extraPropertyPairs = logEvent.Properties.Where(p => includeFilter.Contains(p.Key)).ToList();
		if (extraPropertyPairs.Count == 0)
			return;

		output.Write(",\"@od\":{");

		for (int i = 0; i < extraPropertyPairs.Count; ++i)
		{
			var name = extraPropertyPairs[i].Key;
			// SETDEBUG-176 7-25-2016 - If the key starts with an @ symbol then we need to escape it instead
			if (name.Length > 0 && name[0] == '@')
				name = "@" + name;
			JsonValueFormatter.WriteQuotedJsonString(name, output);
			output.Write(':');
			JsonValueFormatter.WriteQuotedJsonString(ConvertPropertyValueToString(extraPropertyPairs[i].Value), output);

			if (i < extraPropertyPairs.Count - 1)
				output.Write(',');
		}

		output.Write("}");
	}

	/// <summary>
	/// Flattens any property value to text recursively. A sequence of 1 and 2 becomes "[1, 2]", a
	/// structure with A = 1 becomes "{ A: 1 }", and a null scalar becomes "null".
	/// </summary>
	private string ConvertPropertyValueToString(LogEventPropertyValue value)
	{
		var result = value switch
		{
			ScalarValue scalar => scalar.Value?.ToString() ?? "null",
			SequenceValue sequence => "[" + string.Join(", ", sequence.Elements.Select(ConvertPropertyValueToString)) + "]",
			StructureValue structure => "{ " + string.Join(", ", structure.Properties.Select(p => $"{p.Name}: {ConvertPropertyValueToString(p.Value)}")) + " }",
			DictionaryValue dictionary => "{ " + string.Join(", ", dictionary.Elements.Select(kvp => $"{ConvertPropertyValueToString(kvp.Key)}: {ConvertPropertyValueToString(kvp.Value)}")) + " }",
			_ => value.ToString()
		};

		return result;
	}
}
