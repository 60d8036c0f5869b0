/*
 * Starter pack card. Its WindowUpdate fills iconsLayout with one icon per entry of
 * StarterPackLogic.ItemsString instead of setting the description, and leaves isInitialized true.
 * Gold entries get an amount badge and a disabled button. Other entries are looked up in the item
 * list and get the item's icon and id, so a click opens the item's details.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class StarterPackBundleWindow : BundleWindow
{
    [SerializeField]
    protected Transform iconsLayout;

    [SerializeField]
    protected GameObject iconPrefab;

    protected override void WindowUpdate()
    {
        Log.OutDebug(Log.Lvl.ShopDialogNew, "StarterPackBundleWindow::WindowUpdate");
        UpdateIconsLayout(StarterPackLogic.ItemsString);
    }

    private void UpdateIconsLayout(string items)
    {
        bool flag = true;
        bool anyIconShown = false;
        SaveDataProfile profile = SavesManager.Profile;
        string[] array = items.Split(';');
        // The prefab is deactivated first so it stays hidden as a template, and each clone is
        // activated on its own. Icons from earlier calls are not removed.
        iconPrefab.SetActive(value: false);
        foreach (string id in array)
        {
            // "Gold35000" becomes an icon reading "35000"; its button is disabled and no id is
            // set.
            if (id.StartsWith("Gold"))
            {
                GameObject goldIcon = UnityEngine.Object.Instantiate(iconPrefab, iconsLayout);
                ItemButtonInBundle iconButton = goldIcon.GetComponent<ItemButtonInBundle>();
                goldIcon.SetActive(value: true);
                iconButton.itemButton.enabled = false;
                iconButton.itemAmountBG.SetActive(value: true);
                iconButton.itemAmountText.text = id.Substring(4);
                iconButton.itemAmountText.gameObject.SetActive(value: true);
                anyIconShown |= flag;
                continue;
            }
            // Ids with no matching item get no icon.
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == id);
            if (tovar != null)
            {
                Sprite iconTovar = ConfigPanel.GetIconTovar(tovar);
                GameObject tovarIcon = UnityEngine.Object.Instantiate(iconPrefab, iconsLayout);
                ItemButtonInBundle iconButton = tovarIcon.GetComponent<ItemButtonInBundle>();
                tovarIcon.SetActive(value: true);
                iconButton.itemAmountBG.SetActive(value: false);
                iconButton.itemIcon.sprite = iconTovar;
                iconButton.id = id;
                anyIconShown |= flag;
            }
        }
        // The layout is shown only once at least one icon exists, and it is never hidden here.
        if (anyIconShown)
        {
            iconsLayout.gameObject.SetActive(value: true);
        }
    }
}
