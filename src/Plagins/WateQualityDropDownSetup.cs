/*
 * Sets the water-quality dropdown to three or four options, based on the remote
 * enableOceanVeryHigh flag, and resizes the list template to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class WateQualityDropDownSetup : MonoBehaviour
{
    [SerializeField]
    private Dropdown qualityDropdown;

    [SerializeField]
    private RectTransform template;

    private void Awake()
    {
        // Unity calls OnEnable again after Awake, but by then the option-count checks make that
        // second run change nothing.
        OnEnable();
    }

    private void OnEnable()
    {
        if (UnityRemoteSettings.enableOceanVeryHigh)
        {
            if (qualityDropdown.options.Count == 3)
            {
                Dropdown.OptionData optionData = new Dropdown.OptionData();
                optionData.text = "veryhigh";
                qualityDropdown.options.Add(optionData);
                // The height scales at 90 per option: 4×90 = 360, and 3×90 = 270 below.
                template.sizeDelta = new Vector2(0f, 360f);
            }
        }
        else if (qualityDropdown.options.Count == 4)
        {
            qualityDropdown.options.RemoveAt(3);
            template.sizeDelta = new Vector2(0f, 270f);
        }
        // Removing the component means the adjustment happens once per instance.
        Object.Destroy(this);
    }
}
