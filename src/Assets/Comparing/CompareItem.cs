/*
 * Handles picking one item in a comparison list. It hides the marker of the item picked before,
 * shows this item's first child as the new marker and stores it on the panel, then passes this
 * item's goods and holder to the panel to display.
 */
using UnityEngine;

public class CompareItem : MonoBehaviour
{
    [SerializeField]
    private Transform itemList;

    [SerializeField]
    private ComparePanel comparePanel;

    [SerializeField] 
    private SmallItemImageSetup imgSetup;

    [HideInInspector]
    public ItemHolder itemHolder;

    public enum ItemHolder { Trum, Equipped, Store }

    public void SelectItem() 
    {
        if (comparePanel.selectorObject != null)
        {
            comparePanel.selectorObject.SetActive(false);
        }
        transform.GetChild(0).gameObject.SetActive(true);
        comparePanel.selectorObject = transform.GetChild(0).gameObject;

        comparePanel.AddCompareSign(transform, ComparePanel.SignType.RightSign);
        comparePanel.ShowItem2Info(imgSetup.compareTovar, itemHolder);
    }
}
