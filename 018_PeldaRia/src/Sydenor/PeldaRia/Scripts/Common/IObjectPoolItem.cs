/*
 * Items kept in a pool implement Reset to clear their state before reuse.
 */
namespace Sydenor.PeldaRia.Scripts.Common
{
    public interface IObjectPoolItem
    {
        void Reset();
    }
}
