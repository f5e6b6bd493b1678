/*
 * Lists mouse pointer kinds with fixed numeric values 0, 1 and 2.
 */
namespace Sydenor.UI.Common
{
    public enum MousePointerType {
        Default = 0,
        Hand = 1,
        Sanduhr = 2    
    };
}
