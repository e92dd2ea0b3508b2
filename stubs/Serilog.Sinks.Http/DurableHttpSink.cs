// Stands in for Serilog.Sinks.Http's durable sink: events go to time-rolled buffer files; a timer sends them in batches and keeps a bookmark of what was sent.
using System.Text;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Sinks.Http;

namespace Serilog;

sealed class DurableHttpSink : ILogEventSink, IDisposable
{
    static readonly Encoding Utf8 = new UTF8Encoding(false);
    readonly string _requestUri, _directory, _prefix, _bookmarkPath, _stampFormat;
    readonly int? _retainedFiles;
    readonly int _batchLimit;
    readonly ITextFormatter _textFormatter;
    readonly IBatchFormatter _batchFormatter;
    readonly IHttpClient _httpClient;
    readonly Timer _timer;
    readonly CancellationTokenSource _stop = new();
    readonly object _fileLock = new();
    int _shipping;

    public DurableHttpSink(string requestUri, string bufferBaseFileName, BufferRollingInterval interval, int? retainedFiles, int batchLimit,
        ITextFormatter textFormatter, IBatchFormatter batchFormatter, IHttpClient httpClient, TimeSpan period)
    {
        var basePath = Path.GetFullPath(bufferBaseFileName);
        _directory = Path.GetDirectoryName(basePath)!;
        _prefix = Path.GetFileName(basePath) + "-";
        _bookmarkPath = basePath + ".bookmark";
        // Only Hour and Month get their own file-name stamp here, so every other rolling interval
        // rolls daily in this stub, while Serilog.Sinks.Http rolls each interval at its own
        // period.
        _stampFormat = interval switch { BufferRollingInterval.Hour => "yyyyMMddHH", BufferRollingInterval.Month => "yyyyMM", _ => "yyyyMMdd" };
        (_requestUri, _retainedFiles, _batchLimit, _textFormatter, _batchFormatter, _httpClient) = (requestUri, retainedFiles, batchLimit, textFormatter, batchFormatter, httpClient);
        Directory.CreateDirectory(_directory);
        _timer = new Timer(_ => _ = ShipAsync(), null, period, period);
    }

    /// <summary>
    /// Every event is appended with no size check; Serilog.Sinks.Http, when given its event or
    /// buffer byte limits, drops events that exceed them.
    /// </summary>
    public void Emit(LogEvent logEvent)
    {
        var writer = new StringWriter();
        _textFormatter.Format(logEvent, writer);
        var line = writer.ToString().TrimEnd('\r', '\n').Replace('\r', ' ').Replace('\n', ' ') + "\n";
        lock (_fileLock)
        {
            var path = Path.Combine(_directory, $"{_prefix}{DateTime.Now.ToString(_stampFormat)}.txt");
            var isNew = !File.Exists(path);
            File.AppendAllText(path, line, Utf8);
            if (isNew && _retainedFiles is int keep)
                foreach (var old in BufferFiles().SkipLast(keep)) File.Delete(old);
        }
    }

    string[] BufferFiles() => Directory.GetFiles(_directory, _prefix + "*.txt").Order(StringComparer.Ordinal).ToArray();

    /// <summary>Sends batches from the bookmark onward until the buffer is drained or a post fails.</summary>
    async Task ShipAsync()
    {
        if (Interlocked.Exchange(ref _shipping, 1) == 1) return;
        try
        {
            while (!_stop.IsCancellationRequested)
            {
                List<string> batch;
                string file;
                long next;
                lock (_fileLock)
                {
                    var files = BufferFiles();
                    if (files.Length == 0) return;
                    (file, var position) = ReadBookmark();
                    if (!files.Contains(file)) (file, position) = (files[0], 0);
                    (batch, next) = ReadLines(file, position);
                    if (batch.Count == 0)
                    {
                        var index = Array.IndexOf(files, file);
                        if (index == files.Length - 1) return;
                        File.Delete(file);
                        WriteBookmark(files[index + 1], 0);
                        continue;
                    }
                }
                using var payload = new MemoryStream();
                using (var writer = new StreamWriter(payload, Utf8, 1024, leaveOpen: true)) _batchFormatter.Format(batch, writer);
                payload.Position = 0;
                using var response = await _httpClient.PostAsync(_requestUri, payload, _stop.Token);
                // A refused or failed post ends this round, and the next try comes only at the
                // next timer tick with no growing delay, unlike Serilog.Sinks.Http, whose shipper
                // backs off exponentially after failures.
                if (!response.IsSuccessStatusCode)
                {
                    SelfLog.WriteLine("Log batch was not accepted ({0}); kept for the next attempt", (int)response.StatusCode);
                    return;
                }
                lock (_fileLock) WriteBookmark(file, next);
            }
        }
        catch (Exception ex)
        {
            SelfLog.WriteLine("Sending buffered log events failed; kept for the next attempt: {0}", ex);
        }
        finally
        {
            Volatile.Write(ref _shipping, 0);
        }
    }

    /// <summary>Complete lines from the position on, up to the batch limit, and the position after them.</summary>
    (List<string>, long) ReadLines(string file, long position)
    {
        byte[] bytes;
        using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
        {
            if (position > stream.Length) position = 0;
            stream.Position = position;
            bytes = new byte[stream.Length - position];
            stream.ReadExactly(bytes);
        }
        var lines = new List<string>();
        var start = 0;
        for (var i = 0; i < bytes.Length && lines.Count < _batchLimit; i++)
        {
            if (bytes[i] != (byte)'\n') continue;
            var line = Utf8.GetString(bytes, start, i - start).Trim();
            if (line.Length > 0) lines.Add(line);
            start = i + 1;
        }
        return (lines, position + start);
    }

    (string file, long position) ReadBookmark()
    {
        var parts = File.Exists(_bookmarkPath) ? File.ReadAllText(_bookmarkPath).Split(":::", 2) : [];
        return parts.Length == 2 && long.TryParse(parts[0], out var position) ? (parts[1], position) : (string.Empty, 0);
    }

    void WriteBookmark(string file, long position) => File.WriteAllText(_bookmarkPath, $"{position}:::{file}");

    public void Dispose()
    {
        _stop.Cancel();
        _timer.Dispose();
        _httpClient.Dispose();
    }
}
