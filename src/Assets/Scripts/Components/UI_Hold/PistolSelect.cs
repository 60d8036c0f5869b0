/*
 * Shows one pistol's stats on a selectable card and hands that pistol to Explore when its icon is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PistolSelect : RectTransformMonoBehaviour
{
    [SerializeField]
    Text[] titles;
    [SerializeField]
    Text damageText;
    [SerializeField]
    Text reloadText;
    [SerializeField]
    Text shootsText;

    [SerializeField]
    Image iconImage;

    PistolData pistol = null;

    private void OnEnable()
    {
        // Each title's current text is used as the localization key.
        foreach (Text item in titles)
        {
            item.text = H_Localization.GetTextLang(item.text);
        }
    }

    public void Init(PistolData pistol)
    {
        this.pistol = pistol;

        // Shows the pistol's damage, then a literal plus, then the ConfigPanel.__AbordReload
        // value.
        damageText.text = pistol.Damage + " + " + ConfigPanel.__AbordReload;
        reloadText.text = pistol.Reload.ToString();
        shootsText.text = pistol.Shoots.ToString();

        iconImage.sprite = pistol.Icon;
    }

    public void IconOnClick()
    {
        // Passes the pistol from the last Init call, or null if Init has not run.
        Explore.Singletone.SelectPistol(pistol);
    }
}
