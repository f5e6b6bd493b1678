/*
 * Mobile variant that uses the shared base screen unchanged.
 */
using Sydenor.UI.UserProfile.Career.Timeline;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerDetailScreenMobile : CareerDetailScreenBase
    {
        
    }
}
