// Stand-in for the Utage plug-in: src imports the namespace (three files) but uses none of its types, so it only has to exist.
namespace Utage
{
    internal static class UtageNamespace
    {
    }
}
