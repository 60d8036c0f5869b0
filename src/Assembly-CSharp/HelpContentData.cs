/*
 * Inspector-authored list of help rows. Each row tells HelpContentMobile which sprite, localized
 * text id, layout direction, separators and image size to use for one panel.
 */
using UnityEngine;

public class HelpContentData : MonoBehaviour
{
    [SerializeField]
    private HelpContentDataRow[] dataRows;

    public HelpContentDataRow[] DataRows => dataRows;

    [System.Serializable]
    public class HelpContentDataRow
    {
        [SerializeField]
        private Sprite defaultImageSprite;

        [SerializeField]
        private Sprite ruImageSprite;

        [SerializeField]
        private string textLocId;

        [SerializeField]
        private bool isHorizontal;

        [SerializeField]
        private bool showTopSeparator;

        [SerializeField]
        private bool showBottomSeparator;

        /// <summary>
        /// Newly created rows start with an image size of 73 by 73.
        /// </summary>
        [SerializeField]
        private Vector2 imageSize = new Vector2(73f, 73f);

        /// <summary>
        /// The Russian sprite is used only when the saved language is Russian and ruImageSprite is
        /// assigned; otherwise the default sprite is returned, which may itself be empty.
        /// </summary>
        public Sprite ImageSprite => (!(SavesManager.Instance.Settings.language == GameLanguage.Russian) || !ruImageSprite) ? defaultImageSprite : ruImageSprite;

        public string TextLocId => textLocId;

        public Vector2 ImageSize => imageSize;

        public bool IsHorizontal => isHorizontal;

        public bool ShowTopSeparator => showTopSeparator;

        public bool ShowBottomSeparator => showBottomSeparator;
    }
}
