/*
 * Empty message class; it carries no data, so only its type conveys anything.
 */
namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class VehicleRefreshCompleteMessage
    {
    }
}
