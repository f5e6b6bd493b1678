/*
 * Selects the Unity Services environment name and OIDC provider id used during authentication
 * initialization; both properties resolve to the production constants.
 */
namespace Sydenor.Backend.UnityCloudServices
{
    public static class UnityServicesConsts
    {
        private static class Environments
        {
            public const string ProductionName = "production";
            public const string DevelopmentName = "development";
            public const string ProductionOIDC = "oidc-prod";
            public const string DevelopmentOIDC = "oidc-dev";
        }

        public static string EnvironmentName => Environments.ProductionName;

        public static string OIDC => Environments.ProductionOIDC;
    }
}
