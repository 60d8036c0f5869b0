/*
 * Sets up the town screen each time it is enabled and undoes that setup when it is disabled.
 * OnEnable subscribes to language changes and moves the player ship to layer 11. It fills the
 * title and faction labels from Events and shows a price offer badge. The panel turns itself off
 * when there is no town event or when the town save index is -1. OnDisable unsubscribes, puts the
 * ship back on layer 12, hides the quest counter and the offer badge, and clears both labels.
 */
using UnityEngine.UI;
using UnityEngine;
using AWESOME_COMMANDS;

public class TownPanel : MonoBehaviour {
    void OnEnable()
    {
        // The subscription comes before the early return below, so OnDisable's unsubscribe always
        // has a matching subscribe.
        H_Localization.LanguageChanged += OnLanguageChanged;

        T_Core.MyShip.gameObject.layer = 11;
        // Without an Events singleton the method returns here, and the ship parameter
        // recalculation at the end is skipped too.
        if (Events.Singletone == null) return;

        // + - скидка/надбавка
        Text OffersOutput = ConfigPanel.Singleton.OffersOutput;
        OffersOutput.transform.parent.gameObject.SetActive(false);
        if (Events.Town_Event == null) {
            gameObject.SetActive(false);
        } else {
            NEW_UI_aditional.singletne.UI_top_title.text = H_Localization.GetTextLang(Events.Town_Event.NAME);

            Factions fort = (Factions)Events.InTownFortFraction;
            // None and Tutorial have no faction label, so the previous text stays in place.
            if (fort != Factions.None && fort != Factions.Tutorial)
                NEW_UI_aditional.singletne.UI_fraction.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction.ToString());
            ConfigPanel.Singleton.CountAvailableQwests();
            if (Events.InTown_SAVEINDEX == -1)
                gameObject.SetActive(false);
            else {
                // The multiplier becomes a whole percent. For example, 1.15 gives 115, shown as
                // "+15%" in red, and 0.9 gives 90, shown as "-10%" in green, because the negative
                // number already carries its own minus sign.
                int _offer = Mathf.RoundToInt(Events.InTown_serv_OFFER * 100f);
                if (_offer != 100) {
                    OffersOutput.transform.parent.gameObject.SetActive(true);
                    if (_offer > 100) {
                        OffersOutput.text = "+" + (_offer - 100).ToString() + "%";
                        OffersOutput.color = new Color32(255, 37, 0, 255);
                        OffersOutput.transform.parent.GetComponent<Image>().color = new Color32(255, 0, 0, 227);
                    } else {
                        OffersOutput.text = (_offer - 100).ToString() + "%";
                        OffersOutput.color = new Color32(186, 255, 107, 255);
                        OffersOutput.transform.parent.GetComponent<Image>().color = new Color32(19, 255, 0, 227);
                    }
                } else OffersOutput.transform.parent.gameObject.SetActive(false);
            }
        }
        ConfigPanel.CalculateShipParametrs(true, true);
    }
    void OnDisable() {
        H_Localization.LanguageChanged -= OnLanguageChanged;
        if (T_Core.MyShip != null)
            T_Core.MyShip.gameObject.layer = 12;
        ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
        ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

        // The chained assignment empties both the title and the faction label.
        NEW_UI_aditional.singletne.UI_top_title.text = NEW_UI_aditional.singletne.UI_fraction.text = string.Empty;
    }
    /// <summary>
    /// Re-reads the localized texts when the language changes. The title is only refreshed while
    /// the player is in town.
    /// </summary>
    void OnLanguageChanged() {
        if(Events.InTown && Events.Town_Event != null)
            NEW_UI_aditional.singletne.UI_top_title.text = H_Localization.GetTextLang(Events.Town_Event.NAME);
        if (Events.InTownFortFraction != (int)Factions.None && Events.InTownFortFraction != (int)Factions.Tutorial)
            NEW_UI_aditional.singletne.UI_fraction.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction.ToString());
    }
}
