/*
 * Shows one crafting component's icon and its owned/needed count, such as 3/5 in NotEnoughColor or
 * 5/5 in EnoughColor. Missing UI references are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftComponentMobile : MonoBehaviour
{
    public Image Icon;
    public Text Amount;
    public Color EnoughColor = Color.white;
    public Color NotEnoughColor = Color.red;

    public void Setup(Tovar component, int needed, int owned)
    {
        if (Icon != null)
            ConfigPanel.SetIconTovar(component, Icon);
        if (Amount != null)
        {
            Amount.text = owned.ToString() + "/" + needed.ToString();
            Amount.color = owned >= needed ? EnoughColor : NotEnoughColor;
        }
    }
}
