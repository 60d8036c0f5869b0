/*
 * Once, at Start, sets the render queue on the first Renderer found on this object, or failing
 * that on its children.
 */
using UnityEngine;

public class MaterialQueueSetter : MonoBehaviour
{
    [SerializeField]
    private int renderQueue;

    private Renderer _renderer;

    private void Start()
    {
        if (!_renderer)
        {
            _renderer = GetComponent<Renderer>();
            if (!_renderer)
            {
                _renderer = GetComponentInChildren<Renderer>();
            }
        }

        // A queue of 0 or less leaves the material untouched; reading material gives this renderer
        // its own copy.
        if (_renderer && renderQueue > 0)
        {
            _renderer.material.renderQueue = renderQueue;
        }
    }
}
