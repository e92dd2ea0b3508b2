// Stands in for the platform's settings store and data security (ISettings, IDataSecurityProvider): a JSON file, and AES with a key kept in a file.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalsaTix.Fleet.Utilities.Platform.DataSecurity;
using TalsaTix.Fleet.Utilities.Platform.Settings;

namespace FleetPlatform
{
    public sealed class FileSettings : ISettings
    {
        readonly string _file;
        readonly JObject _values;

        public FileSettings(string file)
        {
            _file = file;
            _values = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            lock (_values) return _values.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            var token = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            lock (_values)
            {
                if (_values.TryGetValue(key, out var old) && JToken.DeepEquals(old, token)) return false;
                _values[key] = token;
                File.WriteAllText(_file, _values.ToString(Formatting.Indented));
                return true;
            }
        }
    }

    public sealed class FileDataSecurity : IDataSecurityProvider
    {
        readonly byte[] _key;

        public FileDataSecurity(string keyFile)
        {
            if (!File.Exists(keyFile)) File.WriteAllBytes(keyFile, RandomNumberGenerator.GetBytes(32));
            _key = File.ReadAllBytes(keyFile);
        }

        // Empty stays empty, so an unset setting reads back as empty.
        public string EncryptText(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            using var aes = Aes.Create();
            aes.Key = _key;
            return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)).ToArray());
        }

        public string DecryptText(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var data = Convert.FromBase64String(text);
            using var aes = Aes.Create();
            aes.Key = _key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
    }
}
