/*
 * Supplies client credentials from app settings: the stored secret is decrypted on every
 * GetClientSecret call, while the client id is returned unchanged.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Settings;
using PeldaRia.Utils.Security;

namespace Sydenor.Backend.Auth
{
   [UsedImplicitly]
   public class ClientSecretContainer : IClientSecretContainer
   {
      public string GetClientSecret()
      {
         return SimpleCryptor.DecryptAscii(AppConfig.Secret.ClientSecret);
      }
      public string GetClientId()
      {
         return AppConfig.Secret.ClientId;
      }
   }
}
