/*
 * Declares the contract for reading remote feature flag values by FeatureFlag key: set up with the
 * user's profile, told when the user logs out, then read through typed getters that each take a
 * fallback default.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.FeatureFlags
{
    public interface IFeatureFlagManager : IDisposable
    {
        Task InitAsync(IUserProfile userProfile);

        void OnUserLogout();
        
        public bool GetBool(FeatureFlag flag, bool defaultValue = false);

        public int GetInt(FeatureFlag flag, int defaultValue = 0);

        public float GetFloat(FeatureFlag flag, float defaultValue = 0f);

        public string GetString(FeatureFlag flag, string defaultValue = null);
        
        /// <summary>
        /// Reads the flag's value as JSON deserialised to T, with a default for when no value is
        /// used.
        /// </summary>
        public T GetJson<T>(FeatureFlag flag, T defaultValue = default);
    }
}
