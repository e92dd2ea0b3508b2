/*
 * Declares two awaitable clearing operations and one synchronous database recreation.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using System.Threading.Tasks;

    public interface IDataManager
    {
        Task ClearData();
        Task ClearUserData();
        void RecreateDatabase();
    }
}
