/*
 * Drives the skill-book screen, where skill points (the Skill_pointTowar goods) raise one of
 * twelve skills grouped into six two-skill branches. A skill point can be bought for 50 XP, and
 * all skills can be reset for a partial refund. The profile arrives through SavesManager or
 * SetSpecialProfile and must be set before any other method runs. Learn, ResetSkillsConfirm and
 * WriteBook's confirmed action change the profile, then call RefreshSkillWindow, which redraws
 * counts, branch markers, the reset button and lock overlays, and re-runs SelectSkill for the
 * stored selection, which decides whether LearnBtn shows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DoorBox;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class Skills : SingletonMonoBehaviour<Skills>
{
    /// <summary>
    /// Equals six branches times the four points SelectSkill allows per branch.
    /// </summary>
    public const int currentMaxSkillSumm = 24;

    /// <summary>
    /// Static, so the selection outlives a single instance; -1 means nothing is selected and hides
    /// the selector and LearnBtn.
    /// </summary>
    private static int skillSelected = -1;

    /// <summary>
    /// Null until OnProfileLoaded or SetSpecialProfile runs.
    /// </summary>
    private SaveDataProfile profile;

    public RectTransform BookPanel;
    public RectTransform XpPointsPanel;
    public Text BooksHave;

    public Text Desription;
    public RectTransform Selector;
    public RectTransform[] ButtonsPos;
    public GameObject[] ButtonsLOCK;
    public GameObject LearnBtn;
    public GameObject ResetBtn;
    public Text XpPointsCount;

    public Text[] SkillLevelTexts;
    public Text[] SkillLevelPrices;
    public Image[] SkillLevelImages;

    /// <summary>
    /// Per-branch level markers; RefreshSkillWindow lights them from the end of each array as the
    /// branch total grows.
    /// </summary>
    public GameObject[] LearnedRepair, LearnedHeal, LearnedShoot, LearnedArtef, LearnedSail, LearnedAbord;

    public HelpContentData HelpData;

    public void WriteBook()
    {
        // The XP balance is read once here, before the confirmation dialog opens.
        int xpPointsCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex);

        if (xpPointsCount >= 50)
        {
            // Show Message
            System.Action action = () =>
            {
                // On accept, trades exactly 50 XP for one skill point, then refreshes the config
                // panel and this window.
                profile.AddTovarUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex, 1);
                profile.ChangeXpPoints(-50, true);

                H_Notify.AddNotify(TowarListLoad.Skill_pointTowar.spriteIcon, 3, false, "+1", false, false, true, -1, false);

                ConfigPanel.Singleton.RefreshAvailableSkillPoint();
                ConfigPanel.Singleton.Call_BACK();
                ConfigPanel.Singleton.CallHeroXP();

                RefreshSkillWindow();
            };

            H_Message.ShowMessage("WriteConfirm", "yes", "no", onAccept: action);
        }
        else
        {
            H_Message.ShowMessage("WriteNotEnought", "ok");
        }
    }

    public void ResetAct()
    {
        H_Message.ShowMessage("ask_reset", "yes", "no", ResetSkillsConfirm);
    }

    private void ResetSkillsConfirm()
    {
        // The button is greyed immediately; RefreshSkillWindow below recomputes it from the reset
        // values.
        ResetBtn.GetComponent<Button>().interactable = false;
        ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81, 86, 90, 159);

        // Summ is captured before ResetValues clears the skills.
        int spentSkillPoints = profile.skills.Summ;
        profile.skills.ResetValues();

        // The refund is the spent total minus two, at SkillPrice each: with Summ 5, price is (5 -
        // 2) * 1 = 3 points returned.
        int price = (spentSkillPoints - 2) * SkillPrice;
        profile.AddTovarUNIVERSAL(SkillCurrency._SysIndex, price);

        H_Notify.AddNotify(SkillCurrencyIcon, 3, false, "+" + price, false, false, true, -1, false);

        RefreshSkillWindow();

        // Ship stats depend on the skills, so they are recalculated after the reset.
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    public static int SkillSelected { get { return skillSelected; } }

    public static int SkillPrice
    {
        get
        {
            return 1;
        }
    }

    public static Tovar SkillCurrency
    {
        get
        {
            return TowarListLoad.Skill_pointTowar;
        }
    }

    public static Sprite SkillCurrencyIcon
    {
        get
        {
            return TowarListLoad.Skill_pointTowar.spriteIcon;
        }
    }

    public void Learn()
    {
        // The balance check is in SelectSkill, which shows LearnBtn only when booksTotal >=
        // SkillPrice, the selected button is not locked and its branch has fewer than 4 points.
        profile.DecTowarUNIVERSAL(SkillCurrency._SysIndex, SkillPrice);

        H_Notify.AddNotify(SkillCurrencyIcon, 3, false, "-" + SkillPrice, false, true, false, -1, false);

        var allSkills = profile.skills;

        // Index maps to field in pairs: 0 and 1 are repair, 2 and 3 heal, 4 and 5 shoot, 6 and 7
        // artefact, 8 and 9 sail, 10 and 11 boarding, so branch = index / 2.
        if (skillSelected == 0) allSkills.repairValue += 1;
        if (skillSelected == 1) allSkills.repairLimit += 1;
        if (skillSelected == 2) allSkills.healChance += 1;
        if (skillSelected == 3) allSkills.healAuto += 1;
        if (skillSelected == 4) allSkills.shootDistance += 1;
        if (skillSelected == 5) allSkills.shootPrecision += 1;
        if (skillSelected == 6) allSkills.artefactEnergy += 1;
        if (skillSelected == 7) allSkills.artefactPower += 1;
        if (skillSelected == 8) allSkills.sailsManeurity += 1;
        if (skillSelected == 9) allSkills.sailsSpeed += 1;
        if (skillSelected == 10) allSkills.abordageDefence += 1;
        if (skillSelected == 11) allSkills.abordageDamage += 1;

        RefreshSkillWindow();

        ConfigPanel.CalculateShipParametrs(true, true);

        // Learning artefactEnergy changes the recalculated maximum, so the power slider is reset
        // to current / max; the checks avoid dividing by zero and skip when no artefact is active
        // (-1).
        if (skillSelected == 6 && ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1)
        {
            NewControlling.singletone.ArtefactPower.value = (float)profile.currentArtefactPower / ConfigPanel.__ArtefMagicMax;
        }
    }

    public void ResetSkillsWindow()
    {
        // Clears the selection first so RefreshSkillWindow hides the selector and LearnBtn instead
        // of reselecting.
        skillSelected = -1;
        RefreshSkillWindow();
        Desription.text = "";
        foreach (var t in SkillLevelTexts)
        {
            t.text = "";
        }
    }

    public void ResetSkillsTutorial()
    {
        foreach (var t in SkillLevelTexts) t.text = "";
        foreach (var t in SkillLevelPrices) t.text = "";
        foreach (Image j in SkillLevelImages)
        {
            // A destroyed Unity object converts to false, so images already destroyed in Awake are
            // skipped.
            if (j && j.GetComponent<Image>())
            {
                j.gameObject.SetActive(false);
            }
        }
    }

    public void RefreshSkillWindow()
    {
        int booksTotal = profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex);

        // Re-selecting keeps the description and LearnBtn consistent with the balance and locks
        // just changed.
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();

        BooksHave.text = booksTotal.ToString();

        if (skillSelected == -1)
        {
            Selector.gameObject.SetActive(false);
            LearnBtn.SetActive(false);
        }
        else
        {
            SelectSkill(skillSelected);
        }

        // ¬озможные позиции купленного перка
        int stepVal = 0;

        var allSkills = profile.skills;

        int branchLevel = (int)(allSkills.repairLimit + allSkills.repairValue);
        stepVal += branchLevel;
        // A marker c lights when 3 - c < branchLevel: with branchLevel 2, markers 2 and 3 light
        // and 0 and 1 stay off.
        for (int c = 0; c < LearnedRepair.Length; c++) LearnedRepair[c].SetActive((3 - c < branchLevel));

        // --heal
        branchLevel = (int)(allSkills.healAuto + allSkills.healChance);
        stepVal += branchLevel;
        for (int c = 0; c < LearnedHeal.Length; c++) LearnedHeal[c].SetActive((3 - c < branchLevel));
        // --shoot
        branchLevel = (int)(allSkills.shootDistance + allSkills.shootPrecision);
        stepVal += branchLevel;
        for (int c = 0; c < LearnedShoot.Length; c++) LearnedShoot[c].SetActive((3 - c < branchLevel));
        // --artef
        branchLevel = (int)(allSkills.artefactPower + allSkills.artefactEnergy);
        stepVal += branchLevel;
        for (int c = 0; c < LearnedArtef.Length; c++) LearnedArtef[c].SetActive((3 - c < branchLevel));
        // --sail
        branchLevel = (int)(allSkills.sailsManeurity + allSkills.sailsSpeed);
        stepVal += branchLevel;
        for (int c = 0; c < LearnedSail.Length; c++) LearnedSail[c].SetActive((3 - c < branchLevel));
        // --abord
        branchLevel = (int)(allSkills.abordageDefence + allSkills.abordageDamage);
        stepVal += branchLevel;
        for (int c = 0; c < LearnedAbord.Length; c++) LearnedAbord[c].SetActive((3 - c < branchLevel));

        // Reset is shown and usable only with at least 3 points spent in total; visibility follows
        // interactable.
        ResetBtn.GetComponent<Button>().interactable = (stepVal >= 3);
        ResetBtn.gameObject.SetActive(ResetBtn.GetComponent<Button>().interactable);
        if (stepVal >= 3)
        {
            ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(107, 177, 231, 211);
        }
        else
        {
            ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81, 86, 90, 159);
        }

        // перки-блокирующие
        ButtonsLOCK[0].SetActive(allSkills.repairLimit != 0);
        // Within each branch the two skills exclude each other: a point in repairLimit (index 1)
        // locks button 0, a point in repairValue (index 0) locks button 1, and the same cross
        // pattern holds for the other five branches.
        ButtonsLOCK[1].SetActive(allSkills.repairValue != 0);

        ButtonsLOCK[2].SetActive(allSkills.healAuto != 0);
        ButtonsLOCK[3].SetActive(allSkills.healChance != 0);

        ButtonsLOCK[4].SetActive(allSkills.shootPrecision != 0);
        ButtonsLOCK[5].SetActive(allSkills.shootDistance != 0);

        ButtonsLOCK[6].SetActive(allSkills.artefactPower != 0);
        ButtonsLOCK[7].SetActive(allSkills.artefactEnergy != 0);

        ButtonsLOCK[8].SetActive(allSkills.sailsSpeed != 0);
        ButtonsLOCK[9].SetActive(allSkills.sailsManeurity != 0);

        ButtonsLOCK[10].SetActive(allSkills.abordageDamage != 0);
        ButtonsLOCK[11].SetActive(allSkills.abordageDefence != 0);
    }

    public void SelectSkill(int index)
    {
        int booksTotal = profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex);

        skillSelected = index;
        Selector.gameObject.SetActive(true);
        Selector.position = ButtonsPos[index].position;

        // The localized text is expected as a description, then '##', then four level texts
        // separated by '##'; a single '#' in the description becomes a line break.
        string skillStr = H_Localization.GetTextLang("skill_" + index, "");
        int desColliderPos = skillStr.IndexOf("##");
        string desStr = skillStr.Substring(0, desColliderPos).Replace('#', '\n');
        this.Desription.text = desStr;

        // The tail starts with the '##' itself, so its leading empty piece is dropped by
        // RemoveEmptyEntries, leaving the four level texts.
        string[] levesStr = skillStr.Substring(desColliderPos, skillStr.Length - desColliderPos).Split(new string[] {"##"}, StringSplitOptions.RemoveEmptyEntries);
        if (levesStr.Length == 4)
        {
            for (int a = 0; a < 4; ++a)
            {
                SkillLevelTexts[a].text = levesStr[a];
            }

            int haveinprofile = 0;
            var allSkills = profile.skills;

            // Sums the points of the branch that the index belongs to, using the same pairing as
            // Learn.
            if (index <= 1) haveinprofile = (int)(allSkills.repairLimit + allSkills.repairValue);
            else if (index <= 3) haveinprofile = (int)(allSkills.healChance + allSkills.healAuto);
            else if (index <= 5) haveinprofile = (int)(allSkills.shootDistance + allSkills.shootPrecision);
            else if (index <= 7) haveinprofile = (int)(allSkills.artefactEnergy + allSkills.artefactPower);
            else if (index <= 9) haveinprofile = (int)(allSkills.sailsManeurity + allSkills.sailsSpeed);
            else if (index <= 11) haveinprofile = (int)(allSkills.abordageDefence + allSkills.abordageDamage);

            // The limit of 4 per branch matches the four level texts and the four markers per
            // branch.
            LearnBtn.SetActive(booksTotal >= SkillPrice && !ButtonsLOCK[index].activeSelf && haveinprofile < 4);
        }
        else
        {
            Debug.LogError("Wrong skill levels");
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The profile is filled in by the callback when saves are loaded.
        SavesManager.Subscribe(OnProfileLoaded);
        BookPanel.gameObject.SetActive(true);
        // Removes the XP panel and the per-level price and image widgets, leaving the book panel
        // as the only layout.
        Destroy(XpPointsPanel.gameObject);

        foreach (var price in SkillLevelPrices)
        {
            Destroy(price.gameObject);
        }

        foreach (var image in SkillLevelImages)
        {
            Destroy(image.gameObject);
        }
    }

    private void OnProfileLoaded(object obj)
    {
        profile = SavesManager.Profile;
    }

    private void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so hidden windows don't redraw on language change.
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        // Redraws only the texts and selector of the current selection; LearnBtn is left as
        // SelectSkill set it.
        if (skillSelected == -1) return;

        Selector.gameObject.SetActive(true);
        Selector.position = ButtonsPos[skillSelected].position;

        string skillStr = H_Localization.GetTextLang("skill_" + skillSelected, "");
        int desColliderPos = skillStr.IndexOf("##");
        string desStr = skillStr.Substring(0, desColliderPos).Replace('#', '\n');
        this.Desription.text = desStr;

        string[] levesStr = skillStr.Substring(desColliderPos, skillStr.Length - desColliderPos).Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
        if (levesStr.Length == 4)
        {
            for (int a = 0; a < 4; ++a)
            {
                SkillLevelTexts[a].text = levesStr[a];
            }
        }
    }

    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        if(profile_ != null)
        {
            profile = profile_;
        }
        else
        {
            // A null argument falls back to the profile held by SavesManager.
            OnProfileLoaded(null);
        }
    }
}
