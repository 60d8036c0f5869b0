// Stand-in for Unity's layout components: they hold their settings, no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1f;
        public float minHeight = -1f;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment = TextAnchor.UpperLeft;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
