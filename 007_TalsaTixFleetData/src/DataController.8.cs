using TalsaTix.Fleet.Data.Interfaces;

namespace TalsaTix.Fleet.Data
{
    public partial class DataController : IDataController
    {
	}
}
