// Stand-in for Unity's GUIUtility: the system clipboard is a string kept in memory.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
