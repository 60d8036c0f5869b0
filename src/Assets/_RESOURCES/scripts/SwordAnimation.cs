/*
 * Plays an intro each time the object is enabled. OnEnable hides the ten decor items and sets each
 * to its start angle, plays the sound and hides the button panels. Update then reveals the decor
 * on a staggered timer, easing each Z rotation toward its final angle, and starts button animation
 * t once Period reaches buttonsStartDelay + t * buttonsInterval.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwordAnimation : MonoBehaviour
{
    public Transform[] Decor;

    public float[] Rot_Start;
    public float[] Rot_Fin;

    /// <summary>
    /// Sized to ten, matching the loops that index Decor, Rot_Start and Rot_Fin 0 through 9.
    /// </summary>
    float[] Rot_Curr = new float[10];

    public AudioClip OldAchiveSound;

    [Header("Buttons Animations")]
    public Animation[] buttonsAnimations;
    public CanvasGroup[] buttonsPanels;
    public float buttonsStartDelay = 1f;
    public float buttonsInterval = 0.25f;
    bool[] buttonAnimationStarted;

    float Period = 0;

    void OnEnable()
    {
        for (int i = 0; i < 10; i++)
        {
            Decor[i].gameObject.SetActive(false);
            Decor[i].localRotation = Quaternion.Euler(0, 0, Rot_Start[i]);
            Rot_Curr[i] = Rot_Start[i];
        }

        Period = 0;

        H_Sound_Music.PlayClipAt(OldAchiveSound, Vector3.zero, 1, 3, 25);

        if(buttonAnimationStarted == null)
        {
            // Allocated once from buttonsAnimations; buttonsPanels must be at least as long.
            buttonAnimationStarted = new bool[buttonsAnimations.Length];
        }
        for (int t = 0; t < buttonsAnimations.Length; ++t)
        {
            buttonAnimationStarted[t] = false;
            buttonsPanels[t].alpha = 0f;
            buttonsPanels[t].interactable = false;
        }
    }


    void Update ()
    {
        Period += Time.deltaTime;
        for (int i = 0; i < 10; i++)
        {
            // Item 0 starts at once, item 1 after 0.25 s, items 4 and 7 after 0.6 s, 3 and 6 after
            // 0.7 s, 2 and 5 after 0.8 s, 8 and 9 after 1.1 s.
            if (i == 0 || (i == 1 && Period > 0.25f) || ((i == 2 || i == 5) && Period > 0.8f) || ((i == 3 || i == 6) && Period > 0.7f) || ((i == 4 || i == 7) && Period > 0.6f) || (i >= 8 && Period > 1.1f))
            {
                Decor[i].gameObject.SetActive(true);
                H_math.Flow(ref Rot_Curr[i], Rot_Fin[i], 1, 2, false);
                H_math.Flow(ref Rot_Curr[i], Rot_Fin[i], 2, 3, false);
                H_math.Fade(ref Rot_Curr[i], Rot_Fin[i], 3, false);
                Decor[i].localRotation = Quaternion.Euler(0, 0, Rot_Curr[i]);
            }
        }

        for (int t = 0; t < buttonsAnimations.Length; ++t)
        {
            if (!buttonAnimationStarted[t])
            {
                // With the defaults, button 2 starts at 1 + 2 * 0.25 = 1.5 s.
                if (Period >= buttonsStartDelay + t * buttonsInterval)
                {
                    buttonAnimationStarted[t] = true;
                    buttonsAnimations[t].Play();
                }
            }
        }
    }
}
