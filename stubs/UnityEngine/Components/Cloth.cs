// Stand-in for Unity's Cloth: its enabled state only; no cloth is simulated.
namespace UnityEngine
{
    public class Cloth : Component
    {
        public bool enabled = true;
    }
}
