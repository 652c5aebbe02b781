using System.Threading.Tasks;
 using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
    /// <summary>
    /// Keys must be initialized before Encrypt or Decrypt; data must be decrypted with the same
    /// mode it was encrypted with.
    /// </summary>
    public interface ICryptoService
    {
        Task InitCryptoKey();

        Task InitUserKey(string userId);

        Task<byte[]> Encrypt(byte[] bytes, CryptoMode cryptoMode = CryptoMode.UserSpecific);

        Task<byte[]> Decrypt(byte[] encryptedData, CryptoMode cryptoMode = CryptoMode.UserSpecific);

        /// <summary>
        /// Whether the bytes are an encrypted entry that GetPartsFromEncrypted2 can split.
        /// </summary>
        bool IsEncrypted(byte[] data);

        /// <summary>
        /// Splits an encrypted entry into its data and the file location stored with it.
        /// </summary>
        Task<(byte[] Data, string Path)> GetPartsFromEncrypted2(byte[] data);

        string ComputeMD5Hash(string input);

        /// <summary>
        /// Decrypts a stream token and reads the model it carries.
        /// </summary>
        T DecryptStreamToken<T>(string streamToken);
    }
 }
