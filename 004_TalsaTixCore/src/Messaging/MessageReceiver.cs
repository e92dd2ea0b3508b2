using System;
using System.Collections.Generic;

namespace TalsaTix.Core.Messaging;

/// <summary>
/// 简单通用的消息接收器
/// </summary>
public interface IMessageReceiver<T>
{
    /// <summary>
    /// Raised for failures during receiving, so a polling caller learns of errors that the returned
    /// sequence does not carry.
    /// </summary>
    event Action<Exception> OnException;

    /// <summary>
    /// 获取当前接收到的消息
    /// </summary>
    IEnumerable<MessageResult<T>> ReceiveMessages();


    /// <summary>
    /// 停止工作
    /// </summary>
    void Stop();
}

/// <summary>
/// 事件模式消息接收器，自动处理接收到的消息并触发事件
/// </summary>
public interface IEventMessageReceiver<T>
{
    /// <summary>
    /// 收到新消息时触发
    /// </summary>
    event Action<MessageResult<T>>? OnMessageReceived;
    /// <summary>
    /// 发生异常时触发
    /// </summary>
    event Action<Exception> OnException;

    /// <summary>
    /// 停止工作
    /// </summary>
    void Stop();
}
