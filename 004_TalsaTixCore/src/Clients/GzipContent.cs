/*
 * Wraps another HttpContent so that its bytes are gzip-compressed as they are written to the
 * outgoing stream. It adds a gzip Content-Encoding and copies the inner content's headers.
 */
using System.IO.Compression;
using System.Net;

namespace TalsaTix.Core.Clients;

public sealed class GzipContent : HttpContent
{
    private readonly HttpContent originalContent;

    public GzipContent(HttpContent content)
    {
        originalContent = content ?? throw new ArgumentNullException(nameof(content));

        Headers.ContentEncoding.Add("gzip");

        foreach (var header in originalContent.Headers)
        {
            Headers.TryAddWithoutValidation(header.Key, header.Value);
        }
    }

    /// <summary>
    /// The length is reported as unknown because the compressed size exists only after writing.
    /// </summary>
    protected override bool TryComputeLength(out long length)
    {
        length = -1;

        return false;
    }

    protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
    {
        var compressedStream = new GZipStream(stream, CompressionMode.Compress, true);

        return originalContent.CopyToAsync(compressedStream).ContinueWith(task =>
        {
            // Disposing the GZipStream writes the gzip trailer, and leaveOpen keeps the transport
            // stream open. GetResult then rethrows any copy failure.
            compressedStream.Dispose();
            task.GetAwaiter().GetResult();
        });
    }
}
