/*
 * Shows one reward in a message box as an icon and a count, and opens the item detail view when
 * clicked. SetupButton stores the index and count that the click handler and the two properties
 * read later.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardInMessageBox : MonoBehaviour
{
    /// <summary>
    /// Multiplying Color.white by 0.95f also scales alpha, giving (0.95, 0.95, 0.95, 0.95).
    /// </summary>
    Color activeColor = Color.white * 0.95f;
    Color defaultColor = new Color(1f, 0.815f, 0.537f);

    [SerializeField]
    Button button;
    [SerializeField]
    Image icon;
    [SerializeField]
    Text countText;

    /// <summary>
    /// Stays int.MinValue until SetupButton runs; being negative, it makes a click do nothing.
    /// </summary>
    int index = int.MinValue;
    int count = 0;

    public int TovarIndex => index;
    public int TovarCount => count;

    public void SetupButton(int tovarIndex, int tovarCount, bool hilightGreen = false)
    {
        index = tovarIndex;
        count = tovarCount;

        // -2 and -200 show the currency icon; any other value is used directly as a catalog index.
        if (tovarIndex == -2 || tovarIndex == -200)
        {
           icon.sprite = H_Notify.singletone.Piastr_Icon;
        }
        else
        {
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
            icon.sprite = ConfigPanel.GetIconTovar(tovar);
        }

        countText.text = M_Event_ResultWin.GetAmmountChangeString(count);

        countText.color = hilightGreen ? Color.green : defaultColor;

        gameObject.SetActive(true);
    }

    public void DisableReward()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Что будет, если игрок нажмёт на награду в диалоговом окне?
    /// </summary>
    public void OnClickReward()
    {
        ShowAdditionalTovarInformation();
    }

    public void SetStatusToActive()
    {
        icon.color = activeColor;
    }

    void ShowAdditionalTovarInformation()
    {
        // Only catalog items open the detail view; the currency codes and the unset index are
        // negative and ignored.
        if (index >= 0)
        {
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, CountOutput: count);
        }
    }
}
