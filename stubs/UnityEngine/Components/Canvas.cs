// Stand-in for Unity's Canvas and CanvasGroup: sorting, scale and group settings held and returned; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public float scaleFactor = 1f;

        // The canvas draws and lays out nothing, so no update is ever pending.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
