/*
 * Contract for objects handling an escape action, with a BlockEscape flag.
 */
namespace PeldaRia.UI.Events
{
    public interface IEscapeHandler
    {
        bool BlockEscape { get; }
        void OnEscape();
    }
}
