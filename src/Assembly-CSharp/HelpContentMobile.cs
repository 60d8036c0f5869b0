/*
 * Builds the mobile help screen from a HelpContentData. SetData clones one HelpPanel per row into
 * the vertical panel, in row order, with optional separator clones above and below each panel.
 * Each panel hides its image or text when the row gives none, and gets a horizontal or vertical
 * layout group. OnDisable destroys all built children, so content from one showing does not carry
 * over into the next SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpContentMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    private HelpPanel helpPanelPrefab;

    [SerializeField]
    private RectTransform helpPanelSeparatorPrefab;

    [SerializeField]
    private VerticalLayoutGroup verticalPanel;

    /// <summary>
    /// Gap between the image and the text inside each panel.
    /// </summary>
    private const float HelpPanelSpacing = 10f;

    /// <summary>
    /// Appends to whatever is already in the panel; calling it twice without a disable in between
    /// shows every row twice.
    /// </summary>
    public void SetData(HelpContentData data)
    {
        HelpContentData.HelpContentDataRow[] dataRows = data.DataRows;
        foreach (HelpContentData.HelpContentDataRow helpContentDataRow in dataRows)
        {
            if (helpContentDataRow.ShowTopSeparator)
            {
                AddSeparator();
            }
            // Clones are activated explicitly, so the prefab can stay inactive as a template.
            HelpPanel helpPanel = Object.Instantiate(helpPanelPrefab);
            helpPanel.gameObject.SetActive(value: true);
            helpPanel.transform.SetParent(verticalPanel.transform);
            // SetParent keeps the world transform here, so the scale is reset to one after
            // reparenting.
            helpPanel.transform.localScale = Vector3.one;
            // Unity's bool conversion treats an unassigned sprite as false, which hides the image.
            if ((bool)helpContentDataRow.ImageSprite)
            {
                helpPanel.Image.sprite = helpContentDataRow.ImageSprite;
                // Min and preferred sizes are both set so the layout neither shrinks nor grows the
                // image.
                helpPanel.ImageLE.minWidth = helpPanel.ImageLE.preferredWidth = helpContentDataRow.ImageSize.x;
                helpPanel.ImageLE.minHeight = helpPanel.ImageLE.preferredHeight = helpContentDataRow.ImageSize.y;
            }
            else
            {
                helpPanel.Image.gameObject.SetActive(value: false);
            }
            if (!string.IsNullOrEmpty(helpContentDataRow.TextLocId))
            {
                helpPanel.Text.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(helpContentDataRow.TextLocId, ""));
            }
            else
            {
                helpPanel.Text.gameObject.SetActive(value: false);
            }
            // A layout group is added fresh to each clone. Horizontal rows place left-aligned text
            // beside the image; vertical rows stack them centered.
            if (helpContentDataRow.IsHorizontal)
            {
                HorizontalLayoutGroup horizontalLayoutGroup = helpPanel.gameObject.AddComponent<HorizontalLayoutGroup>();
                horizontalLayoutGroup.childForceExpandHeight = horizontalLayoutGroup.childForceExpandWidth = false;
                horizontalLayoutGroup.spacing = HelpPanelSpacing;
                helpPanel.Text.alignment = TextAnchor.MiddleLeft;
                horizontalLayoutGroup.childAlignment = TextAnchor.MiddleLeft;
            }
            else
            {
                VerticalLayoutGroup verticalLayoutGroup = helpPanel.gameObject.AddComponent<VerticalLayoutGroup>();
                verticalLayoutGroup.childForceExpandHeight = verticalLayoutGroup.childForceExpandWidth = false;
                verticalLayoutGroup.spacing = HelpPanelSpacing;
                helpPanel.Text.alignment = TextAnchor.MiddleCenter;
                verticalLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
            }
            if (helpContentDataRow.ShowBottomSeparator)
            {
                AddSeparator();
            }
        }
    }

    private void OnDisable()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed and the index
        // loop reaches every child.
        for (int i = 0; i < verticalPanel.transform.childCount; i++)
        {
            Object.Destroy(verticalPanel.transform.GetChild(i).gameObject);
        }
    }

    private void AddSeparator()
    {
        RectTransform rectTransform = Object.Instantiate(helpPanelSeparatorPrefab);
        rectTransform.gameObject.SetActive(value: true);
        // worldPositionStays false keeps the separator's prefab-local scale and position under the
        // panel.
        rectTransform.SetParent(verticalPanel.transform, worldPositionStays: false);
    }
}
