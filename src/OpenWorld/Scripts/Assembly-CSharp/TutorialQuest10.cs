/*
 * Runs the skills tutorial as a state machine ticked from LateUpdate while the quest script sits
 * on a WaitForNextScriptStep command, ending the quest once the script index passes the end.
 * Launch builds a throwaway profile with piastres and skill points. The Start step hands that
 * profile to the config panel and skills window, so the player learns on it rather than the saved
 * one. Steps advance with state++: setup steps bump it themselves, and wait steps are bumped by a
 * one-shot button listener, a window callback or the skill selection check. The last steps drop
 * the fake profile, reopen the normal panel, restore buttons and show the reward with the tutor
 * achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest10 : AbstractQuest
{
    private int curr_exe;
    private SaveDataProfile profile;
    private float savedOffsetMinY;
    private float savedOffsetMaxY;
    private TaskWindow task_wnd;
    private M_Event_ResultWin ev_result;
    private HighlightInterface highlight;
    private ConfigPanel config_panel;
    private NEW_UI_aditional new_ui;
    private int counter;
    private Skills skills;
    private GameObject fakeButton;
    /// <summary>
    /// Set by the listener callbacks; the listener is detached on the next QuestLogic pass, not
    /// inside the handler.
    /// </summary>
    private bool need_remove_listener_one_time;
    private Button listenering_button;
    private Slider listenering_slider;

    private State state = State.Start;
    /// <summary>
    /// Starting last_state at Final makes the first tick see a change, which is not reported
    /// because state is Start.
    /// </summary>
    private State last_state = State.Final;

    /// <summary>
    /// Numbering starts at -1, so WaitForExitQuestWindow is 0. Order matters because steps advance
    /// with state++ and analytics IDs use the numeric value.
    /// </summary>
    private enum State
    {
        Start = -1,
        WaitForExitQuestWindow,
        PrepareClickSkills,
        WaitForClickSkills,
        PrepareSkillsNote,
        WaitAcceptSkillsNote,
        PrepareSelectSkill,
        WaitForSelectSkill,
        PrepareLearnSkill,
        WaitForLearnSkill,
        WaitBeforeFinal,
        Final
    }

    public override void Launch()
    {
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
        // Saving stays off for the whole tutorial and is turned back on in FinalizeQuestLogic.
        isDisabledSave = true;
        curr_exe = (int)currentEvent.EXE;
        new_ui = NEW_UI_aditional.singletne;
        task_wnd = new_ui.taskWindow;
        ev_result = M_Event_ResultWin.singletone;
        highlight = new_ui.highlightInterface;
        config_panel = ConfigPanel.Singleton;
        CreateFakeProfile();
        skills = SingletonMonoBehaviour<Skills>.Instance;
        state = State.Start;
        last_state = State.Final;
    }
    public void LateUpdate()
    {
        // The quest lives only while the script index is inside SCR; otherwise EndQuest is called.
        if ((int)currentEvent.EXE < currentEvent.SCR.Count)
        {
            if (state != last_state)
            {
                // A step is reported when it is left, except when the new state is Start or
                // WaitForExitQuestWindow or the old one is Start. Example: leaving
                // PrepareClickSkills (1) sends "01_PrepareClickSkills" and stores
                // "10_01_PrepareClickSkills".
                if(state != State.Start && state != State.WaitForExitQuestWindow && last_state != State.Start)
                {
                    string st = ((int)last_state).ToString();
                    while (st.Length < 2) st = "0" + st;
                    string stepID = st + '_' + last_state.ToString();
                    Analytics.singletone.EventQuestStepComplete("t_quest_10", stepID);

                    PlayerPrefs.SetString("_current_academy_quest", "t_quest_10");
                    PlayerPrefs.SetString("_current_academy_quest_step", "10_" + stepID);
                    PlayerPrefs.Save();
                }

                last_state = state;
            }
            // QuestLogic is skipped on frames where the current script command is anything else.
            if (currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
            {
                QuestLogic();
            }
        }
        else
        {
            EndQuest();
        }
    }
    private void QuestLogic()
    {
        // Detaches the listener that fired on an earlier pass before any new one is added.
        if (need_remove_listener_one_time)
        {
            RemoveListenerOneTime();
        }
        switch (state)
        {
            case State.Start:
                
                config_panel.SetSpecialProfile(profile);
                skills.SetSpecialProfile(profile);
                skills.ResetSkillsTutorial();
                skills.ResetSkillsWindow();
                SetActiveAllQuestButtons(false);
                config_panel.Call_BACK();
                // Two increments skip WaitForExitQuestWindow and land on PrepareClickSkills.
                state++;
                config_panel.SetActiveMoneyPanel(false);
                state++;
                break;
            //STEP 1
            case State.PrepareClickSkills:
                SetActiveAllQuestButtons(true);
                SetActiveAllButtons(false);
                SetInteractibleButton(btnXP_captain.gameObject, true);
                highlight.Set(true, btnXP_captain.transform, true, 1);
                // A click on the captain XP button moves WaitForClickSkills on to
                // PrepareSkillsNote.
                AddListenerOneTime(btnXP_captain);
                state++;
                break;
            case State.PrepareSkillsNote:
                SetActiveAllButtons(false);
                highlight.Set(false, null, false, 1);
                // The panel's vertical offsets are saved before the note window, and
                // PrepareSelectSkill writes them back while keeping the current x values.
                savedOffsetMinY = config_panel.Info_ship_mobile.GetComponent<RectTransform>().offsetMin.y;
                savedOffsetMaxY = config_panel.Info_ship_mobile.GetComponent<RectTransform>().offsetMax.y;
                // Closing the note bumps WaitAcceptSkillsNote to PrepareSelectSkill.
                ev_result.ShowTutorialTextWindowMobile("t_quest_10_skill_note", null, null, "", currentEvent.NAME, NextState_WithoutListener);
                state++;
                break;
            case State.PrepareSelectSkill:
                config_panel.Info_ship_mobile.GetComponent<RectTransform>().offsetMin = new Vector2(config_panel.Info_ship_mobile.GetComponent<RectTransform>().offsetMin.x, savedOffsetMinY);
                config_panel.Info_ship_mobile.GetComponent<RectTransform>().offsetMax = new Vector2(config_panel.Info_ship_mobile.GetComponent<RectTransform>().offsetMax.x, savedOffsetMaxY);
                SetActiveAllButtons(false);
                // Highlights the skill button at index 5 of skills.ButtonsPos.
                highlight.Set(true, skills.ButtonsPos[5], true, 1);
                task_wnd.SetCurrentTask("t_quest_10_skill_note");
                state++;
                break;
            case State.WaitForSelectSkill:
                // -1 means nothing selected, so any selection moves on, not only the highlighted
                // skill.
                if (Skills.SkillSelected != -1)
                {
                    highlight.Set(false, null, false, 1);
                    state++;
                }
                break;
            case State.PrepareLearnSkill:
                SetActiveAllButtons(false);
                // A clone of the learn button goes under the same parent and gets a fresh empty
                // onClick, dropping handlers carried over from the original. Its click only moves
                // WaitForLearnSkill on to WaitBeforeFinal.
                fakeButton = Instantiate(skills.LearnBtn, skills.LearnBtn.transform.parent);
                fakeButton.GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
                AddListenerOneTime(fakeButton.GetComponent<Button>());
                highlight.Set(true, fakeButton.transform, false, 1);
                state++;
                break;
            case State.WaitBeforeFinal:
                highlight.Set(false, null, false, 1);
                task_wnd.SetCurrentTask(null);
                Destroy(fakeButton);
                skills.SetSpecialProfile(null);
                config_panel.SetSpecialProfile(null);
                // From here profile is the saved profile, so Final refreshes the real piastres
                // view.
                profile = SavesManager.Profile;
                config_panel.EnterSubWindow();
                config_panel.SetActiveMoneyPanel(true);
                state++;
                break;
            case State.Final:
                FinalizeQuestLogic();
                config_panel.Info_ship_mobile.ChangeState(false);
                config_panel.Info_ship_mobile.gameObject.SetActive(false);
                SingletonMonoBehaviour<Skills>.Instance.ResetSkillsTutorial();
                profile.RefreshPiastresView();
                // Moves past Final to a value with no case, so the reward and achievement are
                // handled once.
                state++;
                ShowRewardWindow(null);
                if(!H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor)) H_Achieves.singletone.UnlockAchieve(Achievement.Tutor, true);
                break;
        }
    }

    /// <summary>
    /// Shared by the normal finish and OnResetProgress: closes the skills window, clears task and
    /// highlight, and re-enables buttons and saving.
    /// </summary>
    private void FinalizeQuestLogic()
    {
        SingletonMonoBehaviour<Skills>.Instance.ResetSkillsWindow();
        task_wnd.SetCurrentTask(null);
        highlight.Set(false, null,false,1);
        SetActiveAllButtons(true);
        isDisabledSave = false;
    }

    protected override void OnResetProgress(object obj)
    {
        FinalizeQuestLogic();
        EndQuest();
    }

    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
    }

    #region Карутины и реализация кнопочки
    /// <summary>
    /// Advances one step after t seconds.
    /// </summary>
    private IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        state++;
    }
    private void AddListenerOneTime(Button btn)
    {
        listenering_button = btn;
        btn.onClick.AddListener(NextState);
    }
    private void AddListenerOneTime(Slider slider)
    {
        listenering_slider = slider;
        slider.onValueChanged.AddListener(NextState_Slider);
    }
    /// <summary>
    /// Clears only one target per call, checking the button first.
    /// </summary>
    private void RemoveListenerOneTime()
    {
        need_remove_listener_one_time = false;
        if (listenering_button != null)
        {
            listenering_button.GetComponent<Button>().onClick.RemoveListener(NextState);
            listenering_button = null;
        }
        else if (listenering_slider != null)
        {
            listenering_slider.GetComponent<Slider>().onValueChanged.RemoveListener(NextState_Slider);
            listenering_slider = null;
        }
    }

    /// <summary>
    /// All three callbacks bump state by one and request listener removal on the next pass.
    /// </summary>
    private void NextState_Slider(float f)
    {
        need_remove_listener_one_time = true;
        state++;
    }
    private void NextState()
    {
        need_remove_listener_one_time = true;
        state++;
    }
    private void NextState_WithoutListener()
    {
        need_remove_listener_one_time = true;
        state++;
    }
    #endregion
    /// <summary>
    /// active sets button interactability; the ship and hint isDisabled flags take the opposite,
    /// and the repair service UI is shown or hidden along with the buttons.
    /// </summary>
    private void SetActiveAllButtons(bool active)
    {
        btnFractionChange.interactable = active;
        btnSwitchToMap.interactable = active;
        btnJournal.interactable = active;
        btnSails.interactable = active;

        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);
        SetInteractibleButton(btnPause.gameObject, active);

        foreach(GameObject go in config_panel.buttonsCONFIG)
        {
            SetInteractibleButton(go, active);
        }

        if(btnFractionChange != null)
        {
            SetInteractibleButton(btnFractionChange.gameObject, active);
        }
        if (btnJournal != null)
        {
            SetInteractibleButton(btnJournal.gameObject, active);
        }
        if (btnSwitchToMap != null)
        {
            SetInteractibleButton(btnSwitchToMap.gameObject, active);
        }
        if (btnSails != null)
        {
            SetInteractibleButton(btnSails.gameObject, active);
        }
        isDisabledShipSails = !active;
        isDisabledShipRotation = !active;
        isDisabledHintMorale = !active;
        isDisabledHintHP = !active;
        isDisabledBackButton = !active;
        isDisabledMenuSettings = !active;
        new_ui.UI_RepairServ.SetActive(active);
    }

    private void GetQuestReward(SaveDataProfile profile_)
    {
    }

    #region Создание фейкового профиля
    /// <summary>
    /// Для обучения создаем фейковый профиль
    /// Далее этот профиль передается в Отладочную информацию, в навыки и характеристики
    /// для показа кокретных значений, таких как ХП итд...
    /// </summary>
    private void CreateFakeProfile()
    {
        // Starts from a new profile with CheckValues run before any field is set, then adds 5000
        // piastres and the skill_point goods looked up by id.
        profile = new SaveDataProfile();
        profile.CheckValues();
        profile.piastresAmount = 5000;
        profile.RefreshPiastresView();
        TowarListLoad towarListLoad = TowarListLoad.singletone;
        profile.AddTovarUNIVERSAL(towarListLoad.GetTypeByID("skill_point"), 2, 0, false, true);
    }
    #endregion
}
