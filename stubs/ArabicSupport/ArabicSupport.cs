// Stand-in for the ArabicSupport package: src/ only imports its namespace.
namespace ArabicSupport
{
    internal static class Namespace { }
}
