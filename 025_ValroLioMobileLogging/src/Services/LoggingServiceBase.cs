/*
 * Lists the files in the app-data Logs folder and packs given files into a zip in the app-data
 * directory, returning its path, or null if writing fails.
 */
using Microsoft.Extensions.Logging;
using System.IO.Compression;

namespace ValroLio.Mobile.Logging.Services
{
    public class LoggingServiceBase : ILoggingServiceBase
    {
        private readonly ILogger<LoggingServiceBase> _logger;

        public LoggingServiceBase(ILogger<LoggingServiceBase> logger)
        {
            _logger = logger;
        }

        public string[] GetLogFiles()
        {
            // Throws DirectoryNotFoundException when the Logs folder is absent, since nothing here
            // creates it.
            return Directory.GetFiles(Path.Combine(FileSystem.Current.AppDataDirectory, "Logs"));
        }

        public string? CreateZipArchive(string[] allFiles, string archiveFilename)
        {
            string? zipPath = Path.Combine(FileSystem.Current.AppDataDirectory, archiveFilename);
            // An old archive is deleted first because ZipArchiveMode.Create refuses an existing
            // path.
            if (File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }

            try
            {
                using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    foreach (string file in allFiles)
                    {
                        // Missing paths are skipped rather than failing the whole archive.
                        if (File.Exists(file))
                        {
                            archive.CreateEntryFromFile(file, Path.GetFileName(file));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error creating zip file - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                // Null signals failure to the caller; errors from the delete above are outside the
                // try and propagate instead.
                zipPath = null;
            }
            return zipPath;
        }
    }
}
