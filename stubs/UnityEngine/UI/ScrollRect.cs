// Stand-in for Unity's ScrollRect: keeps the scroll position it is given, no layout or inertia.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { m_NormalizedPosition = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition.y = value; }
        }
    }
}
