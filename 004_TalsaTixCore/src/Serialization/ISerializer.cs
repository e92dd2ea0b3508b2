using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Core.Serialization;

/// <summary>
/// The MimeType lets callers label the bytes produced, so payloads written by one serializer are
/// read back by a serializer with the same MimeType. The generic overloads take T so value types
/// need not be boxed. The ranged overload reads only count bytes starting at offset in buffer, so
/// offset plus count must stay within the buffer length. The async members take a CancellationToken
/// that defaults to none.
/// </summary>
public interface ISerializer
{
    /// <summary>
    /// 序列化格式对应的MIME类型
    /// </summary>
    string MimeType { get; }

    #region 同步序列化方法

    /// <summary>
    /// 序列化对象为字节数组
    /// </summary>
    byte[] SerializeToByteArray(object value);

    /// <summary>
    /// 序列化泛型对象为字节数组(在编译时已知类型时使用，可以避免装箱操作，提高性能)
    /// </summary>
    byte[] SerializeToByteArray<T>(T value);

    /// <summary>
    /// 序列化对象到流
    /// </summary>
    void SerializeToStream(object value, Stream stream);

    /// <summary>
    /// 序列化泛型对象到流(在编译时已知类型时使用，可以避免装箱操作，提高性能)
    /// </summary>
    void SerializeToStream<T>(T value, Stream stream);

    /// <summary>
    /// 从字节数组反序列化泛型对象
    /// </summary>
    T DeserializeFromByteArray<T>(byte[] data);

    /// <summary>
    /// 从字节数组进行范围反序列化对象
    /// </summary>
    T DeserializeFromByteArray<T>(byte[] buffer, int offset, int count);

    /// <summary>
    /// 从字节数组反序列化对象
    /// </summary>
    object DeserializeFromByteArray(Type type, byte[] data);

    /// <summary>
    /// 从流中反序列化泛型对象
    /// </summary>
    T DeserializeFromStream<T>(Stream stream);

    /// <summary>
    /// 从流中反序列化对象
    /// </summary>
    object DeserializeFromStream(Type type, Stream stream);

    #endregion

    #region 异步序列化方法

    /// <summary>
    /// 异步反序列化流中的 JSON 数据为指定类型
    /// </summary>
    ValueTask<object> DeserializeAsync(Stream utf8Json, Type returnType, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// 异步反序列化流中的 JSON 数据为指定类型
    /// </summary>
    ValueTask<TValue> DeserializeAsync<TValue>(Stream utf8Json, CancellationToken cancellationToken = default);
    

    /// <summary>
    /// 异步序列化对象到流
    /// </summary>
    Task SerializeAsync(Stream utf8Json, object value, Type inputType, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// 异步序列化对象到流
    /// </summary>
    Task SerializeAsync<TValue>(Stream utf8Json,TValue value,CancellationToken cancellationToken = default);
    

    #endregion
}
