/*
 * Plain data holder describing an event: identifiers, name, asset device type and event type, plus
 * Selected and IsDeviceEvent flags. The constructor sets nothing.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Events
{
    public class ModelEvent : ModelBase
    {
        public ModelEvent()
        {
        }

        public string Id { get; set; }

        public string OrgId { get; set; }

        public string Name { get; set; }

        public AssetDeviceType AssetDeviceType { get; set; }

        public EventType Type { get; set; }

        public bool Selected { get; set; }

        public bool IsDeviceEvent { get; set; }
    }
}
