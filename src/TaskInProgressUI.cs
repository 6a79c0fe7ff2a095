/*
 * Shows a running task's name and description, taken from its map controller's data, and a timer
 * text passed in by the caller.
 */
using TMPro;
using UnityEngine;

public class TaskInProgressUI : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text description;
    public TMP_Text time;
    public TMP_Text status;

    public TaskInProgress data;

    public void Setup(TaskInProgress taskInProgress)
    {
        data = taskInProgress;
        title.text = $"{taskInProgress.taskOnMapController.data.name}";
        description.text = $"{taskInProgress.taskOnMapController.data.text}";
    }

    public void SetupTimer(string time)
    {
        this.time.text = $"{time}";
    }
}
