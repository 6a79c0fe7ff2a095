/*
 * Runs the game day as a fixed cycle of phases: StartDay, Main, EndMain, Managment, Story, EndDay,
 * then StartDay again. ToNextPhase picks the next phase. SetPhase does that phase's work on the
 * time, task, cutscene and management controllers, sets the title and isTimePause, and shows the
 * phase's visuals. Some phases advance at once by calling ToNextPhase inside SetPhase, so one call
 * can run a chain of phases. Main ends on the time controller's newDayAction, and EndMain ends
 * when a polling coroutine finds no running tasks, popups or open result panel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PhaseController : SingletoneBase<PhaseController>
{
    public List<Button> toNextPhaseButtons;
    public TMP_Text phaseTitle;
    public float firstDayStartTimeMinutes;

    public List<PhaseVisual> visuals;
    [Header("LOG")]
    public bool isLog;

    public PhaseType currentPhase;
    public float lostTimeOnMainPhase;
    public Coroutine mainPhaseTimerCoroutine;
    public Coroutine waitEndMainPhaseTimerCoroutine;
    [HideInInspector] public bool isTimePause;
    public override void Init()
    {
        base.Init();
        // Every phase's objects start hidden until SetPhase shows the current one.
        HideAllVisual();
    }

    private void Start()
    {
        foreach(var button in toNextPhaseButtons)
        {
            button.onClick.AddListener(() => ToNextPhase());
        }
    }

    [ContextMenu("ToNextPhase")]
    public void ToNextPhase()
    {
        // Any currentPhase value not listed below falls back to Main.
        var nextPhase = PhaseType.Main; 
        switch (currentPhase)
        {
            case PhaseType.EndDay:
                nextPhase = PhaseType.StartDay;
                break;
            case PhaseType.StartDay:
                nextPhase = PhaseType.Main;
                break;
            case PhaseType.Main:
                nextPhase = PhaseType.EndMain;
                break;
            case PhaseType.EndMain:
                nextPhase = PhaseType.Managment;
                break;
            case PhaseType.Managment:
                nextPhase = PhaseType.Story;
                break;
            case PhaseType.Story:
                nextPhase = PhaseType.EndDay;
                break;
        }
        SetPhase(nextPhase);
    }
    public void SetPhase(PhaseType phaseType)
    {
        if (isLog)
        {
            Debug.Log("Start phase:" + phaseType.ToString());
        }
        switch(phaseType)
        {
            case PhaseType.StartDay:
                {
                    currentPhase = PhaseType.StartDay;
                    phaseTitle.text = "Начало игрового дня";
                    // StartDay moves straight on to Main in the same call, so its own visuals
                    // never stay shown: the outer ShowVisual finds currentPhase already set to
                    // Main.
                    isTimePause = true;
                    SingletoneBase<TimeController>.instance.SetupDay();
                    ToNextPhase();
                    break;
                }
            case PhaseType.Main:
                {
                    currentPhase = PhaseType.Main;
                    SingletoneBase<TimeController>.instance.SetupDay();
                    // On day 0 the clock is set to firstDayStartTimeMinutes and the first cutscene
                    // plays; on every day, time is unpaused.
                    if (SingletoneBase<TimeController>.instance.day == 0)
                    {
                        SingletoneBase<TimeController>.instance.gameTimeMinutes = firstDayStartTimeMinutes;
                        SingletoneBase<ControllerCutscene>.instance.PlayCutscene1();
                        isTimePause = false;
                    }
                    else
                    {
                        isTimePause = false;
                    }
                    phaseTitle.text = "Фаза действий";

                    SingletoneBase<TaskManager>.instance.StartGenerateRandomTasks();
                    SingletoneBase<TaskManager>.instance.StartGenerateStoryTasks();
                    // Main ends when the time controller raises newDayAction. EndMain removes this
                    // handler again, so it is registered only once per cycle; without that
                    // removal, one more handler would be added each day and a single event would
                    // advance several phases.
                    SingletoneBase<TimeController>.instance.newDayAction += ToNextPhase;
                    break;
                }
            case PhaseType.EndMain:
                {
                    currentPhase = PhaseType.EndMain;
                    phaseTitle.text = "Завершение фазы действий, ожидание выполнения задания после окончания рабочего дня";
                    SingletoneBase<TaskManager>.instance.StopGenerateRandomTask();
                    // Tasks not yet started are dropped; tasks already running are left for
                    // WaitEndTask to wait on.
                    SingletoneBase<TaskManager>.instance.KillNonStartedTasks();
                    StartWaitEndTaskTimer();
                    SingletoneBase<TimeController>.instance.newDayAction -= ToNextPhase;
                    break;
                }
            case PhaseType.Managment:
                {
                    currentPhase = PhaseType.Managment;
                    phaseTitle.text = "Менеджмент охотников";
                    ManagementPanelController.instance.Init();
                    // Time stays paused and nothing here advances; leaving this phase takes an
                    // outside call, such as a next-phase button.
                    isTimePause = true;
                    break;
                }
            case PhaseType.Story:
                {
                    currentPhase = PhaseType.Story;
                    phaseTitle.text = "Кат-сцена и сюжетные решения";
                    isTimePause = true;
                    // Only days 0 and 1 have a story cutscene. On any later day, Story chains
                    // through EndDay and StartDay into Main; for example, Story on day 2 runs four
                    // phases in one call and ends in Main on day 3.
                    if (SingletoneBase<TimeController>.instance.day == 0)
                    {
                        FindAnyObjectByType<RenderHeads.Media.AVProVideo.MediaPlayer>().GetComponent<ControllerCutscene>().PlayCutscene2_0();
                    }
                    else if(SingletoneBase<TimeController>.instance.day == 1)
                    {
                        FindAnyObjectByType<RenderHeads.Media.AVProVideo.MediaPlayer>().GetComponent<ControllerCutscene>().PlayCutscene3();

                    }
                    else
                    {
                        ToNextPhase();
                    }
                    break;
                }
            case PhaseType.EndDay:
                {
                    currentPhase = PhaseType.EndDay;
                    phaseTitle.text = "Конец дня";
                    isTimePause = true;
                    // The day rises here, before StartDay and Main read it, so day 0 covers only
                    // the first cycle.
                    SingletoneBase<TimeController>.instance.day++;
                    ToNextPhase();
                    break;
                }

        }
        ShowVisual(currentPhase);
    }
    public void StartWaitEndTaskTimer()
    {

        // Stops any earlier wait, so at most one WaitEndTask coroutine runs at a time.
        if (waitEndMainPhaseTimerCoroutine != null)
        {
            StopCoroutine(waitEndMainPhaseTimerCoroutine);
            waitEndMainPhaseTimerCoroutine = null;
        }
        waitEndMainPhaseTimerCoroutine = StartCoroutine(WaitEndTask());
    }
    public IEnumerator WaitEndTask()
    {
        // Records whether any task was still running when the workday ended; the flag is cleared
        // once the wait is over.
        SingletoneBase<TimeController>.instance.isWasEndTaskAfterEndDay = SingletoneBase<TaskManager>.instance.IsHaveTaskInDoingNow();
        // Checks once per frame and moves on to Managment only when no task is running, every
        // completion popup has been clicked and the result panel is closed.
        while (SingletoneBase<TaskManager>.instance.IsHaveTaskInDoingNow() || PopupManager.instance.IsHaveAnyPopup() || EndTaskInfoPanelController.Instance.isNowOpen)
        {
            yield return new WaitForEndOfFrame();
        }
        SingletoneBase<TimeController>.instance.isWasEndTaskAfterEndDay = false;
        ToNextPhase();
    }


    public void ShowVisual(PhaseType phaseType)
    {
        HideAllVisual();
        try
        {

            // Find returns null when no PhaseVisual matches; the empty catch then leaves all
            // visuals hidden.
            visuals.Find(v => v.type == phaseType).SetActiveStatus(true);
        }
        catch { }
    }
    public void HideAllVisual()
    {
        foreach (var visual in visuals)
        {
            visual.SetActiveStatus(false);
        }
    }
}
[System.Serializable]
public class PhaseVisual
{
    public PhaseType type;
    public List<GameObject> visuals;

    /// <summary>
    /// Switches every object of this phase entry on or off together.
    /// </summary>
    public void SetActiveStatus(bool status)
    {
        foreach (var visual in visuals)
        {
            visual.SetActive(status);
        }
    }
}
