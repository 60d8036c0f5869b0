using System;
using UnityEngine;

public partial class Ship : MonoBehaviour
{
    public enum ViewType
    {
        Default,
        CaptainSkills
    }

    public enum FlagType
    {
        TUTORIAL,
        PIRATE,
        RETURNED,
        SMUGLER,
        BLACKFIRE,
        TRADER,
        RESISTANS,
        DOMINION,
        ORDER,
        PROTECTORAT,
        USA
    }

    public const int MaxArtefacts = 10;

    public static Ship[] ShipsArray = new Ship[0];
    public static GameObject[] MapShipsArray = new GameObject[0];
    public static float positionAround;
    public static bool isDisabledShipRam;
    public static bool isDisabledWindChanging;
    public static bool isSearchAreaIncreased;

    public int FracIndex;
    private int initialFracIndex;
    public NewEvent InitedFromHere;
    public string Sys_config = "";
    public string MultiplayerName = "";

    public Tovar[] ArtefactTovar = new Tovar[MaxArtefacts];
    public int[] WasArtefactOnBoard = new int[MaxArtefacts];

    public int DecoInx_Aura = -1;
    public int DecoInx_Watr = -1;
    public int DecoInx_Path = -1;
    public int DecoInx_Bort = -1;
    public int DecoInx_Nose = -1;

    public float AUTO_reload_left;
    public float AUTO_reload_right;
    public int DefenceCase;
    public int DefenceParus;
    public int DefenceTeam;
    public float ShootPrecission_z;
    public int ZalpCnt;
    public float AI_surrender_value;
    public float AI_surrender_value_team;
    public Vector3[] bounce = new Vector3[9];

    public static void RecalcShipList()
    {
        ShipsArray = Array.FindAll(FindObjectsOfType<Ship>(), s => !s.is_Preview);
    }

    public static void RecalcMapShipList()
    {
        MapShipsArray = Array.ConvertAll(FindObjectsOfType<MapShip>(), m => m.gameObject);
    }

    public static void ClearShips()
    {
        foreach (Ship ship in FindObjectsOfType<Ship>())
        {
            if (ship.is_Me || ship.is_Preview || ship.IsTower)
                continue;
            if (ship.MyMarker != null)
                Destroy(ship.MyMarker);
            Destroy(ship.gameObject);
        }
        ShipsArray = Array.FindAll(ShipsArray, s => s != null && (s.is_Me || s.IsTower));
        NewControlling.EnemyInAGR = null;
        NewControlling.EnemyInVISION = null;
    }

    private void OnDestroy()
    {
        ShipsArray = Array.FindAll(ShipsArray, s => s != null && s != this);
    }

    public void SetShipView(ViewType view)
    {
        if (PirateOnShip != null)
            PirateOnShip.SetActive(view == ViewType.CaptainSkills);
    }

    public bool IsJunk()
    {
        return ParusJunk != null && ParusJunk.Length > 0;
    }

    public void SetSailsTextureAndMaterial(Texture herbTexture, Material material)
    {
        foreach (Renderer sails in new[] { ParusesModel, ParusesModelCloth })
        {
            if (sails == null)
                continue;
            if (material != null)
                sails.material = material;
            if (herbTexture != null)
                sails.material.SetTexture("_Herb", herbTexture);
        }
    }

    public void changeLayer(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            child.gameObject.layer = gameObject.layer;
            changeLayer(child);
        }
    }

    public void ClearPFX_caller()
    {
        FireOnShip = false;
        IsFireOnShip = false;
        PoisonTimer = 0f;
        BlindTimer = 0f;
        if (MyFirePFX != null)
            MyFirePFX.enableEmission = false;
        if (MySmokePFX != null)
            MySmokePFX.enableEmission = false;
        if (MyPoison != null)
            MyPoison.enableEmission = false;
        if (MyBlindness != null)
            MyBlindness.enableEmission = false;
    }

    public void RefreshShipDamageView()
    {
        float caseLeft = HpPart(case_HP, Max_HP_case);
        float sailsLeft = HpPart(parus_HP, Max_HP_parus);
        ShowDamages(Damages, caseLeft);
        ShowDamages(DamagesDeck, caseLeft);
        if (ParusesModel != null && ParusesDamage != null && ParusesDamage.Length > 0)
        {
            int stage = Mathf.Clamp(Mathf.FloorToInt((1f - sailsLeft) * ParusesDamage.Length), 0, ParusesDamage.Length - 1);
            if (NewTexPrs1 != stage && ParusesDamage[stage] != null)
            {
                NewTexPrs1 = stage;
                ParusesModel.material = ParusesDamage[stage];
            }
        }
    }

    private static float HpPart(int_z hp, int_z max)
    {
        int maxValue = max.Get();
        if (maxValue <= 0)
            return 1f;
        return Mathf.Clamp01((float)hp.Get() / maxValue);
    }

    private static void ShowDamages(GameObject[] damages, float hpLeft)
    {
        if (damages == null)
            return;
        int shown = Mathf.RoundToInt((1f - hpLeft) * damages.Length);
        for (int i = 0; i < damages.Length; i++)
        {
            if (damages[i] != null)
                damages[i].SetActive(i < shown);
        }
    }

    public void DamageShip(int damageCase, int damageParus, int damageTeam, int damageType = 0, bool ignoreDefence = false, bool byPlayer = false)
    {
        if (DEFEATED || is_Preview)
            return;
        if (!ignoreDefence)
        {
            damageCase = ReduceByDefence(damageCase, is_Me ? ConfigPanel.__Def_case : DefenceCase);
            damageParus = ReduceByDefence(damageParus, is_Me ? ConfigPanel.__Def_pars : DefenceParus);
            damageTeam = ReduceByDefence(damageTeam, is_Me ? ConfigPanel.__Def_team : DefenceTeam);
        }
        if (byPlayer && !is_Me && T_Core.MyShip != null)
            lastHitedBy = T_Core.MyShip;

        case_HP.Set(Mathf.Max(0, case_HP.Get() - damageCase));
        parus_HP.Set(Mathf.Max(0, parus_HP.Get() - damageParus));
        team_HP.Set(Mathf.Max(0, team_HP.Get() - damageTeam));

        switch (damageType)
        {
            case 1:
                PoisonTimer = 10f;
                break;
            case 2:
                BlindTimer = 10f;
                break;
            case 3:
                FireOnShip = true;
                break;
        }

        debuf_C_reload = case_HP.Get() < Max_HP_case.Get() * 0.5f;
        debuf_P_slow = parus_HP.Get() < Max_HP_parus.Get() * 0.6f;
        debuf_P_freez = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;
        RefreshShipDamageView();
    }

    private static int ReduceByDefence(int damage, int defence)
    {
        return Mathf.RoundToInt(damage * (1f - Mathf.Clamp(defence, 0, 11) * 0.05f));
    }

    private void MyUpdate()
    {
        if (is_Preview || MyTransform == null)
            return;
        if (Ship_CurrentSpeed != Ship_TargetSpeed)
        {
            H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, 0.5f);
            SailsRefresh();
        }
        CheckForDestroing_And_SWIM();
    }
}
