// Stand-in for Unity's Renderer and MeshRenderer: enabled state, materials and sorting held and returned; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material _sharedMaterial;
        bool _instanced;

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set { _sharedMaterial = value; _instanced = false; }
        }

        // Like Unity, the first read makes a copy of the shared material owned by this renderer.
        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    _sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material { name = "Default-Material (Instance)" };
                    _instanced = true;
                }
                return _sharedMaterial;
            }
            set { _sharedMaterial = value; _instanced = true; }
        }

        // A copy made by Instantiate shares the material until it is first read, then gets its own.
        internal override void ResetState() => _instanced = false;

        // No mesh is kept: the bounds are an empty box at the renderer's position.
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
    }
}
