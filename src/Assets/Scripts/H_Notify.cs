/*
 * Shows short timed notifications in the Image slots of Notify, all hidden in Awake. The static
 * AddNotify localizes the text when isSprite is set and hands it to Show on the instance set in
 * Awake, or only logs it when there is no instance or no slot. Show picks a slot, sets its icon, a
 * 45-degree turn if asked, text and colour, and starts that slot's countdown in HideNotify. Update
 * counts shown slots down in unscaled time and hides each one that reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_Notify : MonoBehaviour
{
    public static H_Notify singletone;
    // Seconds left before each notify slot hides; 0 = hidden.
    public static float[] HideNotify = new float[0];

    public Sprite XP_Icon;
    public Sprite Overload;
    public Sprite Piastr_Icon;
    // One slot a notification: the icon, with its Text among the children.
    public Image[] Notify = new Image[0];
    public Color NegativeColor = new Color(1f, 0.35f, 0.3f, 1f);
    public Color PositiveColor = new Color(0.45f, 1f, 0.4f, 1f);
    public Color NeutralColor = Color.white;

    private bool[] shown = new bool[0];

    private void Awake()
    {
        singletone = this;
        // HideNotify and shown get the slot array's length here, so Show and Update can index all
        // three alike.
        HideNotify = new float[Notify.Length];
        shown = new bool[Notify.Length];
        for (int i = 0; i < Notify.Length; i++)
            Notify[i].gameObject.SetActive(false);
    }

    // isSprite: a notice of its own (its text is a localization key), not an item count.
    public static void AddNotify(Sprite icon, float seconds, bool isSprite, string text, bool rotateIcon = false, bool negative = false, bool positive = false, int slot = -1, bool keepOrder = false)
    {
        if (singletone == null || singletone.Notify.Length == 0)
        {
            Debug.Log("Notify: " + text);
            return;
        }
        singletone.Show(icon, seconds, isSprite ? H_Localization.GetTextLang(text) : text, rotateIcon, negative, positive, slot, keepOrder);
    }

    private void Show(Sprite icon, float seconds, string text, bool rotateIcon, bool negative, bool positive, int slot, bool keepOrder)
    {
        // Any out-of-range slot, including the default -1, lets FreeSlot choose.
        if (slot < 0 || slot >= Notify.Length)
            slot = FreeSlot(keepOrder);
        Image item = Notify[slot];
        item.sprite = icon;
        item.transform.localRotation = rotateIcon ? Quaternion.Euler(0f, 0f, 45f) : Quaternion.identity;
        Text label = item.GetComponentInChildren<Text>(true);
        if (label != null)
        {
            label.text = text;
            // Negative wins when both flags are set; neither gives NeutralColor.
            label.color = negative ? NegativeColor : (positive ? PositiveColor : NeutralColor);
        }
        item.gameObject.SetActive(true);
        HideNotify[slot] = seconds;
        shown[slot] = true;
    }

    // First hidden slot; when all are shown, the one closest to hiding (keepOrder: the last one).
    private int FreeSlot(bool keepOrder)
    {
        int best = 0;
        for (int i = 0; i < Notify.Length; i++)
        {
            if (HideNotify[i] <= 0f)
                return i;
            if (HideNotify[i] < HideNotify[best])
                best = i;
        }
        // Example: with countdowns 3, 1 and 2 and no slot hidden, best is index 1, while keepOrder
        // returns index 2.
        return keepOrder ? Notify.Length - 1 : best;
    }

    private void Update()
    {
        for (int i = 0; i < Notify.Length && i < HideNotify.Length; i++)
        {
            if (!shown[i])
                continue;
            HideNotify[i] -= Time.unscaledDeltaTime;
            if (HideNotify[i] <= 0f)
            {
                HideNotify[i] = 0f;
                shown[i] = false;
                Notify[i].gameObject.SetActive(false);
            }
        }
    }
}
