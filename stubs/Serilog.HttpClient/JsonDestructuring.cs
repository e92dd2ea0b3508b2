// Stands in for Serilog.HttpClient's AddJsonDestructuringPolicies: System.Text.Json values are logged as structures, not as type names.
using System.Text.Json;
using System.Text.Json.Nodes;
using Serilog.Core;
using Serilog.Events;

namespace Serilog.HttpClient.Extensions;

public static class LoggerConfigurationExtensions
{
    public static LoggerConfiguration AddJsonDestructuringPolicies(this LoggerConfiguration configuration)
        => configuration.Destructure.With(new JsonDestructuringPolicy());
}

sealed class JsonDestructuringPolicy : IDestructuringPolicy
{
    public bool TryDestructure(object value, ILogEventPropertyValueFactory propertyValueFactory, out LogEventPropertyValue result)
    {
        switch (value)
        {
            case JsonDocument document: result = From(document.RootElement); return true;
            case JsonElement element: result = From(element); return true;
            case JsonNode node: result = From(JsonSerializer.SerializeToElement(node)); return true;
            default: result = null!; return false;
        }
    }

    static LogEventPropertyValue From(JsonElement e) => e.ValueKind switch
    {
        JsonValueKind.Object => new StructureValue(e.EnumerateObject().Select(p => new LogEventProperty(p.Name, From(p.Value)))),
        JsonValueKind.Array => new SequenceValue(e.EnumerateArray().Select(From)),
        JsonValueKind.String => new ScalarValue(e.GetString()),
        JsonValueKind.Number => new ScalarValue(e.TryGetInt64(out var l) ? l : e.GetDouble()),
        JsonValueKind.True => new ScalarValue(true),
        JsonValueKind.False => new ScalarValue(false),
        _ => new ScalarValue(null),
    };
}
