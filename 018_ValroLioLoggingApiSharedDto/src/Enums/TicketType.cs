/*
 * Kinds of ticket, valued 0 to 3 in the order they are declared.
 */
namespace ValroLio.Logging.Api.Shared.Enums;

public enum TicketType
{
    Problem,
    Incident,
    Question,
    Task
}
