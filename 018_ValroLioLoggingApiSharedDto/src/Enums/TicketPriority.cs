/*
 * Ticket urgency levels, from Low (0) up to Urgent (3).
 */
namespace ValroLio.Logging.Api.Shared.Enums;

public enum TicketPriority
{
    Low,
    Normal,
    High,
    Urgent
}
