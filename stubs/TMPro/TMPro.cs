// Stand-in for TextMesh Pro (namespace TMPro), a stand-in written from the callers in src/: they
// only name the namespace in a `using`, and use none of its types.
namespace TMPro
{
    /// <summary>
    /// Keeps the namespace in the assembly: a namespace with no type in it is not seen by the
    /// assemblies that reference this one.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
