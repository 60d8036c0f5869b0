/*
 * Shows a small slot-type icon for an item that has a perk slot category, taking the item from one
 * of three sources chosen in the inspector. DetectSmallImage runs from both Start and OnEnable, so
 * it runs twice on first activation and once more each time the object is re-enabled.
 */
using AWE_global;
using UnityEngine;
using UnityEngine.UI;

public class SmallItemImageSetup : MonoBehaviour
{
    /// <summary>
    /// Indexed by slot type in DetectSmallImage: 0 Case, 1 Parus, 2 Canon, 3 Artefact, 4 Zoom, 5
    /// Guns.
    /// </summary>
    [SerializeField] Sprite[] images = new Sprite[6];
    [SerializeField] Image image;
    [SerializeField] InfoSource infoSource;
    [SerializeField] PredlogItem predlogItem;
    [SerializeField] Equip_Item equipItem;
    public Tovar compareTovar;

    public enum InfoSource
    {
        predlogItem,
        equipItem,
        compareTovar
    }

    private void Start()
    {
        DetectSmallImage();
    }

    private void OnEnable()
    {
        DetectSmallImage();
    }

    void DetectSmallImage()
    {
        Tovar tovar = null;

        switch (infoSource)
        {
            case InfoSource.predlogItem:
                tovar = predlogItem.GetTovar();
                break;
            case InfoSource.equipItem:
                tovar = equipItem.CurrentTovar;
                break;
            case InfoSource.compareTovar:
                tovar = compareTovar;
                break;
        }

        // A null item leaves the image as it was. The image is hidden only for a category of 0 or
        // less or an unmapped slot type, and nothing here turns it back on.
        if (tovar != null)
        {
            if (tovar._PerkSlotCategory > 0)
            {
                switch (tovar._Type)
                {
                    case SlotType.Parus:
                        image.sprite = images[1];
                        break;
                    case SlotType.Case:
                        image.sprite = images[0];
                        break;
                    case SlotType.Canon:
                        image.sprite = images[2];
                        break;
                    case SlotType.Artefact:
                        image.sprite = images[3];
                        break;
                    case SlotType.Zoom:
                        image.sprite = images[4];
                        break;
                    case SlotType.Guns:
                        image.sprite = images[5];
                        break;
                    default:
                        image.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                image.gameObject.SetActive(false);
            }
        }
    }
}
