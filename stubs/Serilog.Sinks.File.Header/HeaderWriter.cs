// Stands in for Serilog.Sinks.File.Header: writes a header at the top of each log file the File sink opens.
using System.Text;

namespace Serilog.Sinks.File.Header;

/// <summary>The header goes into a new (empty) file, or into every opened file when alwaysWriteHeader.</summary>
public class HeaderWriter(Func<string> headerFactory, bool alwaysWriteHeader = false) : FileLifecycleHooks
{
    public override Stream OnFileOpened(Stream underlyingStream, Encoding encoding)
    {
        if (alwaysWriteHeader || underlyingStream.Length == 0)
        {
            using var writer = new StreamWriter(underlyingStream, encoding, 1024, leaveOpen: true);
            writer.WriteLine(headerFactory());
            writer.Flush();
        }
        return base.OnFileOpened(underlyingStream, encoding);
    }
}
