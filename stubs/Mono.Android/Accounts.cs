// Stands in for Mono.Android's Android.Accounts: the device account store (kept in a JSON file under the device's data folder) and the authenticator bases.
using System.Text.Json;
using Android.Content;
using Android.OS;

namespace Android.Accounts
{
    public class Account(string name, string type) : Java.Lang.Object
    {
        public string Name { get; } = name;
        public string Type { get; } = type;
        public override bool Equals(object? obj) => obj is Account a && a.Name == Name && a.Type == Type;
        public override int GetHashCode() => HashCode.Combine(Name, Type);
        public override string ToString() => $"Account {{name={Name}, type={Type}}}";
    }

    public class AccountManager : Java.Lang.Object
    {
        static readonly Lazy<AccountManager> instance = new(() => new());
        readonly string file = Path.Combine(Android.OS.Environment.DataDirectory.Path, "system", "accounts.json");
        readonly List<Entry> entries;

        sealed class Entry
        {
            public string Name { get; set; } = "";
            public string Type { get; set; } = "";
            public Dictionary<string, string?> UserData { get; set; } = new();
        }

        AccountManager() => entries = File.Exists(file) ? JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(file)) ?? [] : [];

        public static AccountManager Get(Context? context) => instance.Value;

        public Account[] GetAccountsByType(string? type)
        {
            lock (entries) return entries.Where(e => e.Type == type).Select(e => new Account(e.Name, e.Type)).ToArray();
        }

        /// <summary>
        /// The password is dropped, since this stub keeps only the name, type and user data, while
        /// Android's AccountManager stores the password with the account.
        /// </summary>
        public bool AddAccountExplicitly(Account account, string? password, Bundle? userdata)
        {
            lock (entries)
            {
                if (Find(account) != null) return false;
                entries.Add(new Entry { Name = account.Name, Type = account.Type, UserData = new(userdata?.values ?? []) });
                Save();
                return true;
            }
        }

        public string? GetUserData(Account? account, string? key)
        {
            lock (entries) return Find(account)?.UserData.GetValueOrDefault(key ?? "");
        }

        public void SetUserData(Account? account, string? key, string? value)
        {
            lock (entries)
            {
                if (Find(account) is not { } entry) return;
                entry.UserData[key ?? ""] = value;
                Save();
            }
        }

        Entry? Find(Account? account) => account is null ? null : entries.FirstOrDefault(e => e.Name == account.Name && e.Type == account.Type);

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file, JsonSerializer.Serialize(entries));
        }
    }

    public abstract class AbstractAccountAuthenticator : Java.Lang.Object
    {
        protected AbstractAccountAuthenticator(Context? context) { }
        /// <summary>
        /// This is a plain Binder here, while in Android the authenticator's binder routes requests
        /// to its overridden methods.
        /// </summary>
        public IBinder? IBinder { get; } = new Binder();
    }

    public class AccountAuthenticatorActivity : Android.App.Activity { }
}
