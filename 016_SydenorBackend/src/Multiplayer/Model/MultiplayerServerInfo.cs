/*
 * Holds a multiplayer server endpoint and its connection limitation. The endpoint is resolved on
 * every read, so a non-empty development override endpoint replaces the stored value. This holds
 * even for instances created before the override was set.
 */
using MPCommon.Messages;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Multiplayer.Model
{
    public class MultiplayerServerInfo
    {
        private readonly string connectionString;
        public string ConnectionString
        {
            get
            {
                var override_ = AppConfig.Development.OverrideMpEndpoint;
                if (!string.IsNullOrEmpty(override_))
                {
                    return override_;
                }
                
                return connectionString;
            }
        }
        public ConnectionLimitationStatus ConnectionLimitation { get; }

        public MultiplayerServerInfo(string connectionString, ConnectionLimitationStatus connectionLimitation)
        {
            this.connectionString = connectionString;
            ConnectionLimitation = connectionLimitation;
        }
    }
}
