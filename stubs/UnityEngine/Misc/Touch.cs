// Stand-in for Unity's Touch: one finger on the screen (the host sends none).
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }
}
