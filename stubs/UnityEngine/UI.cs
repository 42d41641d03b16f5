// Stand-in for UnityEngine.UI (only its namespace is imported).
namespace UnityEngine.UI
{
    // A namespace with no type does not reach another assembly, so this holder keeps `using UnityEngine.UI;` valid.
    internal static class NamespaceHolder { }
}
