namespace TalsaTix.Fleet.Utilities.Platform.DataSecurity
{
    /// <summary>
    /// Encrypts values before they are stored and decrypts them when read back.
    /// </summary>
    public interface IDataSecurityProvider
    {
        string EncryptText(string text);

        string DecryptText(string text);
    }
}
