// Stand-in for the Shapes package: src/ only imports its namespace.
namespace Shapes
{
    internal static class Namespace { }
}
