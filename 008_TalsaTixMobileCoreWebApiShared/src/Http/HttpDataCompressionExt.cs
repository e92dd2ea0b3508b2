/*
 * Extension methods that read an HttpContent body as a string, a stream or a byte array. The body
 * is unpacked with GZipStream only when decoding is requested and the Content-Encoding header
 * lists gzip, compared case-insensitively. Null content gives null from all three. Each method
 * falls back to reading the body again, unpacked, when an IOException is thrown. The string and
 * byte array readers do this only when the gzip branch was not taken; the stream reader does it in
 * every case.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public static class HttpDataCompressionExt
    {
        const string GZipEncoding = "gzip";
        
        /// <summary>
        /// For example, with GZipDecode true and Content-Encoding "GZIP", the body goes through
        /// GZipStream. With GZipDecode false, the same body is read undecoded by ReadAsStringAsync.
        /// </summary>
        public static async Task<string> ReadAsDecompressedStringAsync(this HttpContent responseContent, bool GZipDecode)
        {
            if (responseContent == null)
            {
                return null;
            }

            // On an IOException from a body that is not unpacked, the body is read again as plain text.
            try
            {
                if (GZipDecode && responseContent.Headers.ContentEncoding.Contains(GZipEncoding, StringComparer.OrdinalIgnoreCase))
                {
                    // Both streams are disposed when the method returns, so the whole text must be
                    // read before then.
                    using var responseStream = await responseContent.ReadAsStreamAsync().ConfigureAwait(false);          
                    using var unzippedContent = new GZipStream(responseStream, CompressionMode.Decompress); 

                    return await new StreamReader(unzippedContent).ReadToEndAsync(); 
                }
            
                return await responseContent.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (IOException) when (!GZipDecode || !responseContent.Headers.ContentEncoding.Contains(GZipEncoding, StringComparer.OrdinalIgnoreCase))
            {
                // typically weird situations like IOException: The response ended prematurely while waiting for the next frame from the server
                return await responseContent.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
        
        public static async Task<Stream> ReadAsDecompressedStreamAsync(this HttpContent responseContent, bool GZipDecode)
        {
            if (responseContent == null)
            {
                return null;
            }

            // Unlike the string and byte array readers, this catch has no filter. An IOException
            // inside the gzip branch therefore also falls back to the raw, still compressed
            // stream.
            try
            {
                if (GZipDecode && responseContent.Headers.ContentEncoding.Contains(GZipEncoding, StringComparer.OrdinalIgnoreCase))
                {
                    // The response stream is not disposed here. It is wrapped by the returned
                    // GZipStream, which the caller owns, and disposing that GZipStream also closes
                    // the response stream.
                    var responseStream = await responseContent.ReadAsStreamAsync().ConfigureAwait(false);            
                    
                    return new GZipStream(responseStream, CompressionMode.Decompress); 
                }
            
                return await responseContent.ReadAsStreamAsync().ConfigureAwait(false);   
            }
            catch (IOException)
            {
                // typically weird situations like IOException: The response ended prematurely while waiting for the next frame from the server
                return await responseContent.ReadAsStreamAsync().ConfigureAwait(false);                
            }
        }
        
        public static async Task<byte[]> ReadAsDecompressedByteArrayAsync(this HttpContent responseContent, bool GZipDecode)
        {
            if (responseContent == null)
            {
                return null;
            }

            try
            {
                if (GZipDecode && responseContent.Headers.ContentEncoding.Contains(GZipEncoding, StringComparer.OrdinalIgnoreCase))
                {
                    using var responseStream = await responseContent.ReadAsStreamAsync().ConfigureAwait(false);          
                    using var unzippedContent = new GZipStream(responseStream, CompressionMode.Decompress); 
                    using var memoryStream = new MemoryStream();
                
                    // The decompressed bytes are held in memory in full before ToArray copies them
                    // out, so the result has the unpacked size.
                    await unzippedContent.CopyToAsync(memoryStream).ConfigureAwait(false);

                    return memoryStream.ToArray();
                }

                return await responseContent.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
            catch (IOException) when (!GZipDecode || !responseContent.Headers.ContentEncoding.Contains(GZipEncoding, StringComparer.OrdinalIgnoreCase))
            {
                // typically weird situations like IOException: The response ended prematurely while waiting for the next frame from the server
                return await responseContent.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }
    }
}
