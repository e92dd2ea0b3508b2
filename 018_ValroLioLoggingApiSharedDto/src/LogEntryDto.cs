using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// One application log entry, named as the compact log format names its fields.
/// </summary>
public record LogEntryDto
{
    [JsonPropertyName("@t")] public DateTime Timestamp { get; set; }
    [JsonPropertyName("@l")] public string? Level { get; set; }
    [JsonPropertyName("@m")] public string? Message { get; set; }
    [JsonPropertyName("@a")] public string? AppName { get; set; }
    [JsonPropertyName("@ma")] public string? Machine { get; set; }
    [JsonPropertyName("@me")] public string? Member { get; set; }
    [JsonPropertyName("@od")] public Dictionary<string, string>? OtherData { get; set; }
}
