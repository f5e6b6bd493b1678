/*
 * One-method contract for objects that can drop cached data.
 */
namespace Sydenor.Backend.Utils {

    public interface ICachedData {

        void ClearCachedData();
    }
}
