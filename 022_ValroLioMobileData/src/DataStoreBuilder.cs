/*
 * Abstract base that collects table types and database options; subclasses supply Build and
 * ClearDatabase, reading the collected types through TableList and the settings through Options.
 */
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data;

public abstract class DataStoreBuilder : IDataStoreBuilder
{
    private readonly DatabaseOptions _options;
    private readonly List<Type> _tableList;

    protected DataStoreBuilder(DatabaseOptions options)
    {
        _options = options;
        _tableList = [];
    }

    protected List<Type> TableList => _tableList;
    protected DatabaseOptions Options => _options;

    /// <summary>
    /// Adding a type that is already listed does nothing. Either way it returns this, so calls can
    /// be chained.
    /// </summary>
    public IDataStoreBuilder AddTable<T>() where T : new()
    {
        if (_tableList.Contains(typeof(T)))
        {
            return this;
        }

        _tableList.Add(typeof(T));

        return this;
    }

    public abstract Task<IDataStoreBuilder> Build();

    public abstract Task<IDataStoreBuilder> ClearDatabase();
}
