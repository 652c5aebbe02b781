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
    }
 }
