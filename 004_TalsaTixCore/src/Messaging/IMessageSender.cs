using System;
using System.Threading.Tasks;

namespace TalsaTix.Core.Messaging;

/// <summary>
/// 简单通用的消息发送器
/// </summary>
public interface IMessageSender<in T>
{
    /// <summary>
    /// 事件，发生异常时触发
    /// </summary>
    event Action<Exception> OnException;
    /// <summary>
    /// Synchronous send; failures may be reported through OnException as well as thrown, so
    /// subscribe before sending.
    /// </summary>
    void SendMessage(T message);
    /// <summary>
    /// 异步发送消息
    /// </summary>
    Task SendMessageAsync(T message);
    /// <summary>
    /// 停止工作，释放资源
    /// </summary>
    void Stop();

    /// <summary>
    /// 释放资源
    /// </summary>
    void Dispose();
}
