namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Event type of an organisation, for lists and selection; Selected is screen state.
    /// </summary>
    public class EventEntity
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public string Name { get; set; }
        public bool IsDeviceEvent { get; set; }
        public bool Selected { get; set; }
    }
}
