namespace TalsaTix.Core.Messaging;

/// <summary>
/// A message handed out by a receiver.
/// </summary>
public class MessageResult<T>
{
    public T Message { get; set; }
}
