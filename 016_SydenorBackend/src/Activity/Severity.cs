/*
 * Three severity levels with implicit values Info 0, Warn 1, Error 2.
 */
namespace Sydenor.Backend.Activity
{
    public enum Severity { Info, Warn, Error }
}
