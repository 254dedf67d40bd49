// Stand-in for the Prime31 plugins' namespace, which HostileCitizen.cs imports but calls nothing from.
namespace Prime31
{
    internal static class Prime31Namespace { }
}
