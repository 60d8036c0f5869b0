/*
 * Totals the player's counts of the TEAM_rank items for display and slides this panel horizontally
 * between two positions. Refresh, run on each enable, sums the profile counts of the twenty listed
 * items into the static cnt_summ. Update turns the SetTabern and SetShipOnly request flags into a
 * target offset, clearing each flag, and eases OffsetX toward it with H_math, writing it to the
 * anchored x position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Team_managment_new : MonoBehaviour
{
    public static Team_managment_new singletone;
    public static float OffsetX = 0;
    public static float TargOffsetX = 0;
    public static bool SetTabern = false;
    public static bool SetShipOnly = false;
    public static int cnt_summ = 0;

    public GameObject TabernBG, TabernBG_2, TabernBG_3;
    public Image[] team_case;

    public SaveDataProfile Profile
    {
        get { return SavesManager.Profile; }
    }

    void Awake()
    {
        singletone = this;
    }

    void OnEnable()
    {
        singletone = this;
        Refresh();
    }

    public void Refresh()
    {
        SaveDataProfile profile = Profile;
        if (profile == null)
            return;
        Tovar[] ranks = {
            TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5,
            TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5,
            TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5,
            TowarListLoad.TEAM_rank_Wund1, TowarListLoad.TEAM_rank_Wund2, TowarListLoad.TEAM_rank_Wund3, TowarListLoad.TEAM_rank_Wund4, TowarListLoad.TEAM_rank_Wund5 };
        int summ = 0;
        foreach (Tovar rank in ranks)
        {
            if (rank != null)
                summ += profile.GetTowarCountUNIVERSAL(rank._SysIndex);
        }
        cnt_summ = summ;
    }

    void Update()
    {
        if (SetTabern)
        {
            SetTabern = false;
            TargOffsetX = 0;
        }
        // When both flags are set in one frame, SetShipOnly wins because it is handled second.
        if (SetShipOnly)
        {
            SetShipOnly = false;
            TargOffsetX = 410;
        }
        if (OffsetX != TargOffsetX)
        {
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
            H_math.Fade(ref OffsetX, TargOffsetX, 5);
            // The RectTransform is looked up each frame while moving; without one OffsetX still
            // eases but nothing moves.
            RectTransform rect = GetComponent<RectTransform>();
            if (rect != null)
            {
                Vector2 pos = rect.anchoredPosition;
                pos.x = OffsetX;
                rect.anchoredPosition = pos;
            }
        }
    }
}
