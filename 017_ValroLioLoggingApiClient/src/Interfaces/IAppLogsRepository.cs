/*
 * Sends log entries to the logging API as a single entry, a list of entries or ready-made JSON.
 */
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using ValroLio.Logging.Api.Shared.Dto;

namespace ValroLio.Logging.Api.Client.Interfaces
{
    public interface IAppLogsRepository
    {
        Task LogAsync(LogEntryDto dto);
        Task LogAsync(List<LogEntryDto> dto);
        Task LogAsync(string json);
    }
}
