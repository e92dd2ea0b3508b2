/*
 * Signals a config update, and SharedApiClientBase registers repositories only when Configured is
 * true.
 */
namespace ValroLio.Config.Messages;

public class ConfigUpdatedMessage
{
    public ConfigUpdatedMessage(bool configured)
    {
        Configured = configured;
    }

    public bool Configured;
}
