/*
 * Fills the shared UI_Hold detail panel when a row of the hold window is selected: name,
 * description, amount, total price and weight, plus a list of craft components when
 * UI_Hold.WindowType is 1. The amount comes back from the row's own amount text rather than from
 * stored data. After a trade, a row with nothing left, or with no goods, clears the selection and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hold_Item : MonoBehaviour
{
    public Tovar t_curr;
    public Tovar prevTovar;
    public Tovar nextTovar;
    public Text itemAmount;
    public GameObject itemAmountBG;

    public void SelectItem(bool afterTrade)
    {
        UI_Hold hold = UI_Hold.singletne;
        PredlogItem predlog = GetComponent<PredlogItem>();
        if (predlog != null)
        {
            // A PredlogItem on the same object overrides t_curr when it supplies goods; otherwise
            // the value set on the row is kept.
            Tovar tovar = predlog.GetTovar();
            if (tovar != null)
                t_curr = tovar;
        }

        int amount;
        // If the text is not a number, TryParse leaves amount at 0, so after a trade such a row is
        // treated as empty and destroyed.
        int.TryParse(itemAmount.text, out amount);
        if (t_curr == null || (afterTrade && amount <= 0))
        {
            if (hold.seletdedItem == this)
                hold.seletdedItem = null;
            hold.Unselect();
            if (afterTrade)
                Destroy(gameObject);
            return;
        }

        hold.seletdedItem = this;
        hold.UnselectItems();
        transform.GetChild(0).gameObject.SetActive(true);
        hold.ItemName.text = H_Localization.GetTextLang(t_curr._ID, t_curr._ID);
        hold.ItemDescription.text = H_Localization.GetTextLang(t_curr._Desc, "").Replace("#", "\n");
        hold.ItemAmountParam.text = amount.ToString();
        int price = t_curr._SysIndex == 353 && ConfigPanel.Singleton.Profile.map.currentMapNumber != 3 ? 120 : t_curr._Price_SELL.Get();
        if (UI_Hold.WindowType == 1)
            price = hold.GetTotalPrice(t_curr, 1);
        hold.ItemPriceParam.text = (price * amount).ToString();
        // The weight is _Mass / 100 per unit, rounded up for the whole stack: a mass of 250 with 3
        // units gives 7.5, shown as 8.
        hold.ItemWeightParam.text = System.Math.Ceiling(t_curr._Mass / 100f * amount).ToString();
        hold.SellWindow.SetActive(true);
        if (UI_Hold.WindowType == 1)
            CraftComponents();
    }

    public void CraftComponents()
    {
        UI_Hold hold = UI_Hold.singletne;
        RectTransform panel = hold.craftComponentsPanel;
        if (panel == null || hold.craftComponentPrefab == null)
            return;
        // Old component rows are removed first, even when there is no current item, so the panel
        // never shows components of a previous selection.
        for (int n = panel.childCount - 1; n >= 0; n--)
            Destroy(panel.GetChild(n).gameObject);
        if (t_curr == null)
            return;

        SaveDataProfile profile = ConfigPanel.Singleton.Profile;
        for (int i = 0; i < t_curr._Price_TOW.Length; i++)
        {
            Tovar component = t_curr._Price_TOW[i];
            if (component == null)
                continue;
            CraftComponentMobile view = Instantiate(hold.craftComponentPrefab, panel);
            // Needed count = per-unit count × hold.currentAmountValue, e.g. 2 × 5 = 10.
            // _Price_TOW_cnt is read at the same index as _Price_TOW, so it must be at least as
            // long.
            int needed = t_curr._Price_TOW_cnt[i].Get() * hold.currentAmountValue;
            view.Setup(component, needed, profile.GetTowarCountUNIVERSAL(component._SysIndex));
            view.gameObject.SetActive(true);
        }
    }
}
