/*
 * Supplies and checks the rolling log-file settings. Configure fills in defaults and Validate
 * rejects zero or empty values; the options system runs both when the options are first read.
 */
using Microsoft.Extensions.Options;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Serilog;

namespace ValroLio.Mobile.Logging.Options;

public class LogFileOptions : IConfigureOptions<LogFileOptions>,
	IValidateOptions<LogFileOptions>
{
	public int FileCount { get; set; }
	public string FileName { get; set; }
	public string FilePath { get; set; }
	public long FileSize { get; set; }
	public TimeSpan FlushInterval { get; set; }
	public RollingInterval Interval { get; set; }

	public void Configure(LogFileOptions options)
	{
		options.FileCount = 14;
		options.FileName = $"{AppInfo.Current.Name}.log";
		options.FilePath = Path.Combine(FileSystem.AppDataDirectory, "Logs");
		options.FlushInterval = new TimeSpan(0, 0, 1);
		// 2 * 1024 * 1024 = 2,097,152 bytes, which is 2 MiB per file before it rolls.
		options.FileSize = 2 * 1024 * 1024;
		options.Interval = RollingInterval.Day;
	}

	public ValidateOptionsResult Validate(string? name, LogFileOptions options)
	{
		// Only zero counts as unset; any other value, including a negative one, passes.
		if (options.FileCount == 0)
			return ValidateOptionsResult.Fail("FileCount not set");
		if (string.IsNullOrEmpty(options.FileName))
			return ValidateOptionsResult.Fail("FileName missing");
		if (string.IsNullOrEmpty(options.FilePath))
			return ValidateOptionsResult.Fail("FilePath missing");
		if (options.FileSize == 0)
			return ValidateOptionsResult.Fail("FileSize not set");
		if (options.FlushInterval == TimeSpan.Zero)
			return ValidateOptionsResult.Fail("FlushInterval not set");
		// RollingInterval's default is Infinite, so an Infinite interval is rejected and the
		// failure message names it.
		if (options.Interval == default)
			return ValidateOptionsResult.Fail($"{nameof(Interval)} should not be {default(RollingInterval)}");
		return ValidateOptionsResult.Success;
	}
}
