/*
 * Puts System.Text.Json behind ISerializer. One JsonSerializerOptions is built in the constructor
 * and passed to every call, so all methods share the same naming and case rules. The object
 * overloads serialize by the value's runtime type, so properties of a derived type are written.
 * The generic overloads use the static T. Reads parse UTF-8 bytes or streams, and JSON null yields
 * null or default.
 */
using System.Text.Json;

namespace TalsaTix.Core.Serialization.JsonText;

/// <summary>
/// ISerializer over System.Text.Json (UTF-8 JSON). Property names are written as declared unless
/// useCamelCase is set; caseInsensitive makes reads match property names ignoring case.
/// </summary>
public sealed class JsonTextSerializer : ISerializer
{
    /// <summary>
    /// A single instance is reused because System.Text.Json caches type metadata per options
    /// instance; a new instance per call would rebuild that metadata.
    /// </summary>
    private readonly JsonSerializerOptions _options;

    public JsonTextSerializer(bool useCamelCase, bool caseInsensitive)
    {
        // A null policy writes names as declared (FirstName), and CamelCase writes firstName.
        // Case-insensitivity applies only when reading.
        _options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = useCamelCase ? JsonNamingPolicy.CamelCase : null,
            PropertyNameCaseInsensitive = caseInsensitive
        };
    }

    public string MimeType => "application/json";

    /// <summary>
    /// A null value has no runtime type, so typeof(object) is used and the output is the JSON
    /// literal null.
    /// </summary>
    public byte[] SerializeToByteArray(object value) =>
        JsonSerializer.SerializeToUtf8Bytes(value, value?.GetType() ?? typeof(object), _options);

    /// <summary>
    /// With T = Base holding a Derived, only Base's properties are written unless the type is set
    /// up for polymorphism.
    /// </summary>
    public byte[] SerializeToByteArray<T>(T value) => JsonSerializer.SerializeToUtf8Bytes(value, _options);

    public void SerializeToStream(object value, Stream stream) =>
        JsonSerializer.Serialize(stream, value, value?.GetType() ?? typeof(object), _options);

    public void SerializeToStream<T>(T value, Stream stream) => JsonSerializer.Serialize(stream, value, _options);

    public T DeserializeFromByteArray<T>(byte[] data) => JsonSerializer.Deserialize<T>(data, _options);

    /// <summary>
    /// Only count bytes from offset are parsed. An out-of-range offset or count throws from AsSpan
    /// before any parsing.
    /// </summary>
    public T DeserializeFromByteArray<T>(byte[] buffer, int offset, int count) =>
        JsonSerializer.Deserialize<T>(buffer.AsSpan(offset, count), _options);

    public object DeserializeFromByteArray(Type type, byte[] data) => JsonSerializer.Deserialize(data, type, _options);

    public T DeserializeFromStream<T>(Stream stream) => JsonSerializer.Deserialize<T>(stream, _options);

    public object DeserializeFromStream(Type type, Stream stream) => JsonSerializer.Deserialize(stream, type, _options);

    public ValueTask<object> DeserializeAsync(Stream utf8Json, Type returnType, CancellationToken cancellationToken = default) =>
        JsonSerializer.DeserializeAsync(utf8Json, returnType, _options, cancellationToken);

    public ValueTask<TValue> DeserializeAsync<TValue>(Stream utf8Json, CancellationToken cancellationToken = default) =>
        JsonSerializer.DeserializeAsync<TValue>(utf8Json, _options, cancellationToken);

    public Task SerializeAsync(Stream utf8Json, object value, Type inputType, CancellationToken cancellationToken = default) =>
        JsonSerializer.SerializeAsync(utf8Json, value, inputType, _options, cancellationToken);

    public Task SerializeAsync<TValue>(Stream utf8Json, TValue value, CancellationToken cancellationToken = default) =>
        JsonSerializer.SerializeAsync(utf8Json, value, _options, cancellationToken);
}
