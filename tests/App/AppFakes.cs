/*
 * Gives the app tests three helpers. Fake<T> builds a DispatchProxy for an interface that records
 * each call and answers it from On by method name, or else with an empty result. DriverAccount is
 * a fixed account whose driver 7 belongs to the organisation passed in. AppStoreHost builds the
 * app's ApplicationStore over MobileDataHost's logger factory and data store, plus in-memory
 * preferences, and releases the data host when disposed.
 */
using System.Reflection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Tests.Languaging;
using Tests.MobileData;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

namespace Tests.App;

/// <summary>A stand-in for any interface: members set in On answer, others return defaults; calls are recorded.</summary>
public class Fake<T> : DispatchProxy where T : class
{
    public Dictionary<string, Func<object[], object>> On { get; } = new();
    public List<(string Name, object[] Args)> Calls { get; } = new();

    public static (T Object, Fake<T> Fake) Create(params (string Name, Func<object[], object> Answer)[] answers)
    {
        var proxy = DispatchProxy.Create<T, Fake<T>>();
        var fake = (Fake<T>)(object)proxy;
        foreach (var (name, answer) in answers) fake.On[name] = answer;
        return (proxy, fake);
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        Calls.Add((method.Name, args));
        // Answers are keyed by method name alone, so overloads share one answer, and a property is
        // looked up under its accessor name, such as get_X.
        if (On.TryGetValue(method.Name, out var answer)) return answer(args);
        var type = method.ReturnType;
        if (type == typeof(Task)) return Task.CompletedTask;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var result = type.GetGenericArguments()[0];
            // A Task<T> method with no answer gets a completed task of default(T): zero for a
            // value type and null otherwise. Reflection builds it because T is known only at run
            // time.
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(result).Invoke(null, [result.IsValueType ? Activator.CreateInstance(result) : null]);
        }
        return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}

public sealed class DriverAccount(long orgId) : IUserAccountInfo
{
    public List<AccountDto> DriverAccounts { get; set; } = new();
    public bool HasDriver => true;
    /// <summary>
    /// DriverAccount(5), for example, gives driver 7 with organisation group 5 and profile
    /// organisation 5.
    /// </summary>
    public AccountDto? SelectedAccount { get; set; } = new() { Drivers = [new DriverDto { DriverId = 7, OrganisationGroupId = orgId }], DriverProfile = new DriverProfileDto { DriverId = 7, OrganisationId = orgId } };
}

/// <summary>The app's stores on a LiteDB file of the test, as RegisterDatabase joins them.</summary>
public sealed class AppStoreHost : IDisposable
{
    private readonly MobileDataHost _data = new();
    public MemoryPreferences Preferences { get; } = new();
    public IApplicationStore Store { get; }

    public AppStoreHost() => Store = new ApplicationStore(_data.Get<ILoggerFactory>(), _data.Get<IDataStore>(), Preferences);

    public void Dispose() => _data.Dispose();
}
