/*
 * Message class with no data, so only its type conveys anything.
 */
namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class RefreshSelectedAssetsMessage
    {
        public RefreshSelectedAssetsMessage()
        {
        }
    }
}
