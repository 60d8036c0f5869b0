/*
 * Fills and shows the info window for a crewman figure, using the crewman's rank Tovar from
 * ConfigTeamMobile: title, count, formatted description and one stat row per entry. Opening the
 * window registers a back action that hides it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrewmanInfoWindowMobile : BaseMonoBehaviour {

    [SerializeField] private Text titleText;
    [SerializeField] private Text countText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Transform statsPanel;
    [SerializeField] private StatPanelMobile statPanelPrefab;

    public void Show(CrewmanShipMobile crewman) {
        Tovar tovar = ConfigTeamMobile.Instance.GetCrewmanTovar(crewman);
         
        titleText.text = H_Localization.GetTextLang(tovar._ID);
        int count = crewman.Count;
        countText.text = count.ToString();
        // The count shows only for stacks of more than one.
        countText.gameObject.SetActive(count > 1);
        string description = H_Localization.GetTextLang(tovar._Desc).Replace("#", "\n");
        // '#' becomes a line break and braces become orange colour tags, so "a {b}" shows b in
        // orange.
        description = description.Replace("{", "<color=#ff6400ff>");
        description = description.Replace("}", "</color>");
        descriptionText.text = description;

        // Rows from an earlier Show are removed; Destroy is deferred to the end of the frame, so
        // indexing children while destroying them stays valid.
        for(int i = 0; i < statsPanel.childCount; i++) {
            Destroy(statsPanel.GetChild(i).gameObject);
        }

        // Keys are localization keys that become row titles below; each key is added at most once
        // per call, since Dictionary.Add throws on a duplicate.
        Dictionary<string, string> stats = new Dictionary<string, string>();
        switch(crewman.State) {
            case CrewmanShipMobile.States.Paru:
                int efficiency = OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_pars);
                stats.Add("efficiency_sail", "+" + efficiency.ToString() + "%");
                stats.Add("_ParuHP", "+" + tovar._ParuHP.ToString());
                break;
            case CrewmanShipMobile.States.Aboard:
                stats.Add("_TeamHP", "+" + tovar._TeamHP.ToString());
                break;
            case CrewmanShipMobile.States.Canon:
                int efficiency2 = OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_case);
                stats.Add("efficiency_case", "+" + efficiency2.ToString() + "%");
                stats.Add("_CaseHP", "+" + tovar._CaseHP.ToString());
                break;
        }
        // Max-rank crewmen get no price row, which also keeps the HirePrices index within its four
        // entries.
        if(crewman.Rank != ConfigTeamMobile.MaxRank) {
            stats.Add("_PriceBuy", ConfigTeamMobile.Instance.HirePrices[crewman.Rank - 1].Get().ToString());
        }

        // новый инфо-попап о матросах команды
        foreach(var stat in stats) {
            var popup = Instantiate(statPanelPrefab);
            popup.transform.SetParent(statsPanel, false);
            popup.Set(H_Localization.GetTextLang(stat.Key), stat.Value);
        }

        gameObject.SetActive(true);
    }

    private void OnEnable() {
        ConfigPanel.Singleton.PushBackActionMobile(() => { gameObject.SetActive(false); });
    }
}
