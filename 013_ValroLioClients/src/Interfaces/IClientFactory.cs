/*
 * Contract for obtaining a client or repository of type T.
 */
namespace ValroLio.Clients.Interfaces
{
    public interface IClientFactory
    {
        T GetClient<T>();
        T GetClientRepository<T>();
    }
}
