// Stand-in for Unity's TextMesh: 3D text held and returned; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
    }
}
