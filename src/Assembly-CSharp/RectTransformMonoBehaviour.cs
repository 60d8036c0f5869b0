/*
 * Caches the object's RectTransform in Awake, or on the first read before that; the cache stays
 * null on a plain Transform.
 */
using UnityEngine;

public class RectTransformMonoBehaviour : MonoBehaviour
{
    private RectTransform rectTransform;

    public RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
                rectTransform = transform as RectTransform;
            return rectTransform;
        }
    }

    protected virtual void Awake()
    {
        rectTransform = transform as RectTransform;
    }
}
