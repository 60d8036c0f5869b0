/*
 * Applies the PC image choice once on Start, then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePlatform : MonoBehaviour
{
    [SerializeField]
    private Image ImagePC;

    [SerializeField]
    private Image ImageMob;

    [SerializeField]
    private Sprite SpritePC;

    [SerializeField]
    private Sprite SpriteMob;

    [SerializeField]
    private Image disableImageObject;

    private Image imageObject;

    private void Start()
    {
        imageObject = GetComponent<Image>();
        // An assigned ImagePC only replaces the local reference and changes no sprite; otherwise
        // SpritePC, if set, is applied to this object's own Image.
        if (ImagePC != null)
        {
            imageObject = ImagePC;
        }
        else if (SpritePC != null)
        {
            imageObject.sprite = SpritePC;
        }
        // Destroying the component right away makes this a one-shot setup.
        UnityEngine.Object.Destroy(this);
    }
}
