// Stand-in for Caliburn.Micro.SimpleContainer (Caliburn.Micro, whose served Core 5.x has another
// API): the container that the start configures and hands to the user's handlers; this area
// only passes it on.
namespace Caliburn.Micro
{
    public class SimpleContainer
    {
    }
}
