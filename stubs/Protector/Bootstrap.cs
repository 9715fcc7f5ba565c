// Stand-in for the protector's start-up call, which is not part of this project: there is
// nothing to start here.
namespace RsaPaddingSuite.Bootstrap
{
    internal static class Initializer
    {
        internal static void Initialize()
        {
        }
    }
}
