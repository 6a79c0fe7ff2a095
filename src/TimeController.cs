/*
 * Advances the in-game clock in minutes from a coroutine that runs at the end of each frame. It
 * updates a day-progress image and raises newDayAction when the whole-day count differs from day.
 * The clock stands still while any pause source holds, and pause changes are pushed to tasks only
 * on transitions, which isWasPause tracks. Two buttons switch Time.timeScale between 1 and
 * ForceTimeScale, which also speeds the clock because it uses Time.deltaTime.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using IngameDebugConsole;

public class TimeController : SingletoneBase<TimeController>
{
    public Image RenderTime;
    public float gameTimeMinutes;
    public int realOneSecondTimeForCountGameMinute;
    public int scaleGameTime;
    Coroutine timeCoroutine;
    public int day;
    public TMP_Text dayText;
    public Button toSpeedUp;
    public Button toNormalSpeed;

    public UnityAction newDayAction;

    public bool isPauseTimer;

    public bool isWasEndTaskAfterEndDay;
    [Header("DebugTime")]
    public float debugMinutes;
    public float debugHours;

    public float currentTimeScale;

    public float ForceTimeScale;

    [HideInInspector]
    public bool isNowPauseTimerOnStart;

    [HideInInspector]
    public bool isNowOpenInGameMenu;

    bool isWasPause;
    public float editorTimeScale = 1;
    public override void Init()
    {
        base.Init();
        currentTimeScale = 1;
        gameTimeMinutes = 0;
        scaleGameTime = 1;
        timeCoroutine = StartCoroutine(TimeIEnumarator());

        toNormalSpeed.onClick.AddListener(() =>
        {
            toNormalSpeed.gameObject.SetActive(false);
            toSpeedUp.gameObject.SetActive(true);
            currentTimeScale = 1;
            Time.timeScale = 1;
        });

        toSpeedUp.onClick.AddListener(() =>
        {
            toNormalSpeed.gameObject.SetActive(true);
            toSpeedUp.gameObject.SetActive(false);
            currentTimeScale = ForceTimeScale;
            Time.timeScale = ForceTimeScale;
        });

        toNormalSpeed.gameObject.SetActive(false);

        isWasPause = false;

        isWasEndTaskAfterEndDay = false;

        editorTimeScale = 1;
    }

    [ConsoleMethod("gametime.scale", "Sets the Time.timeScale value")]
    [UnityEngine.Scripting.Preserve]
    public static void SetTimeScale(int value)
    {
        // Changes only the game-minute multiplier used by the clock and the XP bar tween, not
        // Time.timeScale.
        instance.scaleGameTime = value;
    }

    public bool IsTimerOnPause()
    {

        return
            ControllerCutscene.instance.isNowPlayCutsene ||
            isNowOpenInGameMenu ||
            TutorialManager.instance.isPauseFromTutorial ||
            newTutorialManager.instance.isPauseFromTutorial ||
            PhaseController.instance.isTimePause ||
            WindowManager.instance.isOpenPauseWindow;
    }

    public void SetPauseForManagers(bool status)
    {
        TaskManager.instance.tasksInProgress.ForEach((task) => task.isPauseTimerTask = status);
        // Only map entries that currently have a task are paused.
        TaskManager.instance.taskOnMapControllers.FindAll(t => t.isHaveTask).ForEach(taskOnMap => taskOnMap.isPauseTimerTask = status);
        isWasPause = status;
    }

    IEnumerator TimeIEnumarator()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (IsTimerOnPause())
            {
                if (isWasPause == false)
                {
                    SetPauseForManagers(true);
                }
            }
            else
            {
                if (isWasPause == true)
                {
                    SetPauseForManagers(false);
                }
                if (isWasEndTaskAfterEndDay == false)
                {
                    // Minutes per real second times the multipliers and the frame time: 10 × 1 ×
                    // 0.02 s × 1 adds 0.2 minutes.
                    gameTimeMinutes += (realOneSecondTimeForCountGameMinute * scaleGameTime * (Time.deltaTime) * editorTimeScale);
                    // Derived for display only: 1530 minutes is 90 minutes into the day, which
                    // gives 30 minutes and 1.5 hours.
                    debugMinutes = gameTimeMinutes % 1440 % 60;
                    debugHours = gameTimeMinutes % 1440 / 60;
                    // The day field is not advanced in this class, so the event repeats on each
                    // tick until day matches the count.
                    if ((int)(gameTimeMinutes / 60f / 24f) != day)
                    {
                        newDayAction?.Invoke();
                        // Rechecked because a newDayAction handler may have set the flag.
                        if (isWasEndTaskAfterEndDay == false)
                        {
                            SetupDay();
                        }
                    }
                    if (isWasEndTaskAfterEndDay == false)
                    {
                        // The image empties as the day goes on, so 6 hours gives 0.75.
                        RenderTime.fillAmount = 1 - debugHours / 24;
                    }
                }
            }
        }
        
    }

    public void SetupDay()
    {
        // day is zero-based, so day 0 is shown as 1.
        dayText.text = "День\n" +(day + 1).ToString();
    }

}
