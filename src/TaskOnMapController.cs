/*
 * Map spawn point that shows one task at a time and runs its on-map lifetime. Init binds a
 * TaskData and sets timings, Setup fills the text and the icons picked by style, and StartTimer
 * starts the countdown for random tasks only. When the countdown ends or the task finishes,
 * onEndTimer hides the spawn point. Hovering switches between compact and detailed views, and
 * clicking an idle shown task opens its info panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TaskOnMapController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public GameObject panel;
    public TMP_Text title;
    public TMP_Text timer;
    public Image defaultIcon; //Иконка для спавн-пойнта
    public Image detailIcon; //Иконка, отображающая детализацию
    public Image inProgressImage; //Иконка, отображающая что задание началось
    public Image imageIcon; //Иконка для индикации на карте
    public RectTransform titleTaskObjectForRepaint; //Айди объекта, заголовком которого меняется ширина
    public List<GameObject> defaultHideUI; //Список объектов, которые прячутся при маленьком размере
    public List<GameObject> detailUI; //Список объектов, которые прячутся при большом размере
    public TaskData data;
    public Coroutine timerShow; //Корутина таймера до ухода задания
    public Action onEndTimer; //Событие на таймер
    public bool isHaveTask; //Есть ли задание на спавн-поинте
    public float timeShowOnMap; //Собственное время, сколько задание будет на карте
    public float lastTimeShowOnMap;
    public bool isNowDoing; //Делают ли сейчас задание
    public bool isPauseTimerTask; //Путовый ли флаг на остановку таймера

    [Header("Config")] public string titlePlace;
    public List<TaskOnMapStyle> styles;

    [Header("DataForTaskInProgress")] public float timeGoToTask;

    public float timeDoing;


    // Start is called before the first frame update
    void Start()
    {
        panel.SetActive(false);
        isHaveTask = false;
        SetFullPanelVisible(false);
        // Every end of the show timer, and the direct invoke for story tasks in
        // TaskInProgress.EndTask, frees the spawn point for new tasks.
        onEndTimer += () => DisableTask();
        isNowDoing = false;
    }
    
    public void DisableTask()
    {
        isHaveTask = false;
        panel.SetActive(false);
    }
    

    public void Init(TaskData data)
    {
        this.data = data;
        isHaveTask = true;
        for (int i = 0; i < data.choices.Count; i++)
        {
            // Every choice appears halfway through the work phase, e.g. timeDoing 40 opens choices
            // after 20 seconds of work.
            data.choices[i].timeGenerate = timeDoing / 2;
        }

        InitTime();
    }

    public void InitTime()
    {
        // Only random tasks get a fresh show time; story tasks keep whatever lastTimeShowOnMap
        // held, and StartTimer clears their timer text.
        switch (data.type)
        {
            case TaskType.random:
                timeShowOnMap = Random.Range(TaskManager.instance.randomTimeForRandomTask.x,
                    TaskManager.instance.randomTimeForRandomTask.y);
                lastTimeShowOnMap = timeShowOnMap;
                break;
        }
    }

    public void Setup()
    {
        title.text = data.name;
        SetupTimer();
        panel.SetActive(true);

        inProgressImage.gameObject.SetActive(false);

        // Falls back to the first style when none matches the task's icon name, so styles must
        // hold at least one entry.
        var style = styles.Find(s => s.title == data.icon);
        if (style == null)
        {
            style = styles[0];
            Debug.LogWarning("Not found task style with name: " + data.icon);
        }

        defaultIcon.sprite = style.defaultIcon;
        detailIcon.sprite = style.detailIcon;
        inProgressImage.sprite = style.inProgresIcon;
        imageIcon.sprite = style.imageIcon;
    }

    public void SetupTimer()
    {
        timer.text = RTools.TimeToNormalizeMinutsSeconds(lastTimeShowOnMap);
    }

    public void StartTimer()
    {
        switch (data.type)
        {
            case TaskType.random:
                timerShow = StartCoroutine(TimerShowIEnumerator());
                break;
            case TaskType.story:
                timer.text = "";
                break;
        }
    }

    /// <summary>
    /// Sets the opposite state at once, then after 0.01 seconds switches to the requested state
    /// with layout rebuilds before and after.
    /// </summary>
    public void SetFullPanelVisible(bool visible)
    {
        //Перестраиваем верстку, чтобы случайно не оставить лишние верелны
        LayoutRebuilder.ForceRebuildLayoutImmediate(titleTaskObjectForRepaint);
        foreach (var obj in detailUI)
        {
            obj.SetActive(!visible);
        }

        foreach (var obj in defaultHideUI)
        {
            obj.SetActive(visible);
        }

        //Делаем задержку. Для быстрой визуализации верстки
        StartCoroutine(RTools.Delay(0.01f, () =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(titleTaskObjectForRepaint);
            foreach (var obj in detailUI)
            {
                obj.SetActive(visible);
            }

            foreach (var obj in defaultHideUI)
            {
                obj.SetActive(!visible);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(titleTaskObjectForRepaint);
        }));
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetFullPanelVisible(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetFullPanelVisible(false);
    }

    /// <summary>
    /// Counts down only while the task is not being done, using unscaled game speed; while it is
    /// being done, the timer text is blanked each frame. Ends once lastTimeShowOnMap reaches zero,
    /// either by running out or by OnEndDoingTask zeroing it.
    /// </summary>
    public IEnumerator TimerShowIEnumerator()
    {
        while (lastTimeShowOnMap > 0)
        {
            if (!isNowDoing)
            {
                yield return new WaitForEndOfFrame();
                if (!isPauseTimerTask)
                {
                    lastTimeShowOnMap -= Time.deltaTime;
                    SetupTimer();
                }
            }
            else
            {
                yield return new WaitForEndOfFrame();
                timer.text = "";
            }
        }

        onEndTimer?.Invoke();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isHaveTask && !isNowDoing)
        {
            TaskInfoPanelController.Instance.Open(this);
        }
    }

    public void OnStartTask()
    {
        isNowDoing = true;
        inProgressImage.gameObject.SetActive(true);
    }

    public void OnEndDoingTask()
    {
        // Zeroing the show time makes TimerShowIEnumerator leave its loop and invoke onEndTimer,
        // which hides a finished random task.
        lastTimeShowOnMap = 0;
        isNowDoing = false;
        inProgressImage.gameObject.SetActive(false);
    }
}

[Serializable]
public class TaskOnMapStyle
{
    public string title;
    public Sprite defaultIcon;
    public Sprite detailIcon;
    public Sprite inProgresIcon;
    public Sprite imageIcon;
}
