/*
 * User-specific or shared encryption; ICryptoService's Encrypt and Decrypt default to
 * UserSpecific.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Enums
 {
     public enum CryptoMode
     {
         UserSpecific,
         Shared
     }
 }
