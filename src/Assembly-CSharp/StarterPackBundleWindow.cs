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
        bool flag2 = false;
        SaveDataProfile profile = SavesManager.Profile;
        string[] array = items.Split(';');
        iconPrefab.SetActive(value: false);
        string[] array2 = array;
        foreach (string id in array2)
        {
            if (id.StartsWith("Gold"))
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(iconPrefab, iconsLayout);
                ItemButtonInBundle component = gameObject.GetComponent<ItemButtonInBundle>();
                gameObject.SetActive(value: true);
                component.itemButton.enabled = false;
                component.itemAmountBG.SetActive(value: true);
                component.itemAmountText.text = id.Substring(4);
                component.itemAmountText.gameObject.SetActive(value: true);
                flag2 |= flag;
                continue;
            }
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == id);
            if (tovar != null)
            {
                Sprite iconTovar = ConfigPanel.GetIconTovar(tovar);
                GameObject gameObject2 = UnityEngine.Object.Instantiate(iconPrefab, iconsLayout);
                ItemButtonInBundle component2 = gameObject2.GetComponent<ItemButtonInBundle>();
                gameObject2.SetActive(value: true);
                component2.itemAmountBG.SetActive(value: false);
                component2.itemIcon.sprite = iconTovar;
                component2.id = id;
                flag2 |= flag;
            }
        }
        if (flag2)
        {
            iconsLayout.gameObject.SetActive(value: true);
        }
    }
}
