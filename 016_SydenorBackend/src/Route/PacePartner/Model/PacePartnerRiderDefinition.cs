using Sydenor.Backend.User;
using PeldaRia.Utils;

namespace Sydenor.Backend.Route.PacePartner.Model
{
    /// <summary>
    /// Defines one pace partner. A NaN Wkg means adaptive mode.
    /// </summary>
    public class PacePartnerRiderDefinition
    {
        public int Id { get; }

        // if not set, pace partner will ride in ADAPTIVE mode
        public float Wkg { get; }

        // Optional, if set we can calculate pace partner's speed w/o having to fetch user data
        public int Ftp { get; }

        // optional, if set we can calculate pace partner's speed w/o having to fetch user data
        public float Weight { get; }

        public bool Adaptive => float.IsNaN(Wkg);

        /// <summary>
        /// Leaving out wkg keeps NaN, which makes the partner adaptive.
        /// </summary>
        public PacePartnerRiderDefinition(int id, int ftp, float weight, float wkg = float.NaN)
        {
            Id = id;
            Wkg = wkg;
            Ftp = ftp;
            Weight = weight;
        }
    }
}
