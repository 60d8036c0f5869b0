/*
 * Shows one stat row with its value and a signed change, with an optional percent sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewmanUpgradeStatsPanelMobile : BaseMonoBehaviour {
	[SerializeField] private Text titleText;
	[SerializeField] private Text valueText;
	[SerializeField] private Text deltaText;

	public void Set(string title, int value, int delta, bool addPercent) {
		titleText.text = title;
		valueText.text = value.ToString();
		// A positive change gets a plus, a negative one is rebuilt from its absolute value, and
		// zero shows as plain "0".
		deltaText.text = delta > 0 ? "+" + delta.ToString() : delta < 0 ? "-" + Mathf.Abs(delta).ToString() : delta.ToString();
		if(addPercent) {
			valueText.text += "%";
			deltaText.text += "%";
		}
	}
}
