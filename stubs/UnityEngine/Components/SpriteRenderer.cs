// Stand-in for Unity's SpriteRenderer: the sprite and its tint, held and returned.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
