using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    /// <summary>
    /// A snapshot of the values a screen edits; two snapshots with equal values give the same hash.
    /// </summary>
    [Serializable]
    public abstract class BaseDirtyCheckModel
    {
        public string GetHash()
            => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(GetType().FullName + JsonConvert.SerializeObject(this))));
    }
}
