// Stand-in for Unity's Light: colour, intensity, range and shadow mode held and returned; nothing is lit.
namespace UnityEngine
{
    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public LightShadows shadows = LightShadows.None;
    }
}
