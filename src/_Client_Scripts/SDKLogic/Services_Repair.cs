/*
 * Prices and applies repairs to the player ship's hull and sails. ProgerssbarChanging computes the
 * price from missing HP, difficulty, a config multiplier and the slider percentage. It updates the
 * price texts, tints the price by affordability and hides the repair panel once the ship is at
 * full health. Repair_Act_Btn repeats the same price computation, writes the new HP into the
 * profile, and spends piastres only when HP actually changed. It then calls ProgerssbarChanging to
 * refresh the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class Services_Repair : MonoBehaviour
{
    public int_z RepairPrice { get; private set; }
    public static Services_Repair singletone;
    public GameObject Repair_Prem;
    public GameObject Repair;
    public Text Pricing_Perc;
    public Text Pricing_Piastr;
    public Slider RepairVal;

    private float GetDifficulty()
    {
        var currentD = SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
        // A stored difficulty of exactly 0 is treated as 0.5, so the multiplier below cannot zero
        // the price; any other value is returned unchanged.
        if (currentD == 0)
        {
            currentD = 0.5f;
        }
        return currentD;
    }
    public void ProgerssbarChanging()
    {
        if (T_Core.MyShip == null) return;

        var currentCaseHP = T_Core.MyShip.case_HP.Get();
        var currentParusHP = T_Core.MyShip.parus_HP.Get();
        var maxCaseHP = T_Core.MyShip.Max_HP_case.Get();
        var maxParusHP = T_Core.MyShip.Max_HP_parus.Get();
        var currentD = GetDifficulty();

        // Missing HP from hull and sails is summed, and parts already at or above max add nothing.
        // Example: hull 80/100 and sails 50/50 give 20; with MulPriceRepair 2, difficulty 0.5 and
        // slider 50, the price is 20*1*0.5 = 10.
        float repairValue = 0;
        if (currentCaseHP < maxCaseHP)
            repairValue += maxCaseHP - currentCaseHP;
        if (currentParusHP < maxParusHP)
            repairValue += maxParusHP - currentParusHP;

        repairValue *= AdvCnfg.MulPriceRepair * currentD;
        repairValue *= 0.01f * RepairVal.value;
        var roundRepairValue = Mathf.RoundToInt(repairValue);

        // A price that rounds to 0, including on a fully repaired ship, is shown as 1.
        if (roundRepairValue == 0) roundRepairValue = 1;
        Pricing_Perc.text = RepairVal.value + "%";
        Pricing_Piastr.text = roundRepairValue.ToString();
        if (SavesManager.Profile.IsEnoughPiastres(Mathf.RoundToInt(repairValue)))
        {
            Pricing_Piastr.color = new Color32(255, 208, 137, 255);
        }
        else
        {
            Pricing_Piastr.color = Color.red;
        }

        // Once combined HP reaches combined max, nothing is left to repair, so the repair panel is
        // hidden.
        if (currentCaseHP + currentParusHP >= maxCaseHP + maxParusHP)
        {
            NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
        }

        // RepairPrice keeps the last computed price for other code to read.
        RepairPrice = new int_z(roundRepairValue);
    }
    public void Repair_Act_Btn()
    {
        var currentCaseHP = T_Core.MyShip.case_HP.Get();
        var currentParusHP = T_Core.MyShip.parus_HP.Get();
        var maxCaseHP = T_Core.MyShip.Max_HP_case.Get();
        var maxParusHP = T_Core.MyShip.Max_HP_parus.Get();
        var currentD = GetDifficulty();

        float repairValue = 0;
        if (currentCaseHP < maxCaseHP)
            repairValue += maxCaseHP - currentCaseHP;
        if (currentParusHP < maxParusHP)
            repairValue += maxParusHP - currentParusHP;

        repairValue *= AdvCnfg.MulPriceRepair * currentD;
        repairValue *= 0.01f * RepairVal.value;
        var roundRepairValue = Mathf.RoundToInt(repairValue);

        // The same minimum of 1 piastre as in ProgerssbarChanging applies, so the charged amount
        // matches the displayed one.
        if (roundRepairValue == 0) roundRepairValue = 1;
        if (SavesManager.Profile.IsEnoughPiastres(roundRepairValue, true))
        {
            // Each part gains the slider percentage of its own missing HP, rounded. The price is
            // scaled by the same slider value, so cost and healing stay proportional.
            if (currentCaseHP < maxCaseHP)
                T_Core.MyShip.case_HP += Mathf.RoundToInt((maxCaseHP - currentCaseHP) * 0.01f * RepairVal.value);
            if (currentParusHP < maxParusHP)
                T_Core.MyShip.parus_HP += Mathf.RoundToInt((maxParusHP - currentParusHP) * 0.01f * RepairVal.value);
            // CaseIndex is treated as one-based, hence the -1 when writing the profile's per-ship
            // HP arrays.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;

            // Piastres are spent only if rounding actually raised some HP. A slider value low
            // enough to heal 0 therefore charges nothing.
            if (currentCaseHP != T_Core.MyShip.case_HP.Get() || currentParusHP != T_Core.MyShip.parus_HP.Get())
            {
                SavesManager.Profile.ChangePiastres(-roundRepairValue, true);
                Analytics.singletone.EventPiastrOut("OnRepairShip", roundRepairValue.ToString());

                ConfigPanel.CalculateShipParametrs();
                // Runs after the HP change, so the displayed price and panel visibility reflect
                // the repaired ship.
                ProgerssbarChanging();
                T_Core.MyShip.RefreshShipDamageView();
            }
        }
    }
    public void Repair_PREM_Act_Btn()
    {
        var currentCaseHP = T_Core.MyShip.case_HP.Get();
        var currentParusHP = T_Core.MyShip.parus_HP.Get();
        var maxCaseHP = T_Core.MyShip.Max_HP_case.Get();
        var maxParusHP = T_Core.MyShip.Max_HP_parus.Get();
        var currentD = GetDifficulty();

        float repairValue = 0;
        if (currentCaseHP < maxCaseHP)
            repairValue += maxCaseHP - currentCaseHP;
        if (currentParusHP < maxParusHP)
            repairValue += maxParusHP - currentParusHP;

        repairValue *= AdvCnfg.MulPriceRepair * currentD;
        repairValue *= 0.01f * RepairVal.value;
    }
    private void Awake()
    {
        // Publishes this instance as the static singletone; a later instance overwrites it.
        singletone = this;
    }
}
