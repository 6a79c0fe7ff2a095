/*
 * Shows a map task's name, text and preview image in a panel. Closing hides the panel and tells
 * TaskInfoPanelController, and the start button passes the task start to that same controller.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskInfoPanelUI : MonoBehaviour
{
    public GameObject panel;
    public TMP_Text title;
    public TMP_Text description;
    public RawImage preview;
    public Button closePanelTask;
    public Button startTask;

    public List<CharacterUIInTaskInfoPanelController> charactersList;
    private void Start()
    {
        closePanelTask.onClick.AddListener(() => Close());
        startTask.onClick.AddListener(() => StartTask());
    }
    public void SetStatusVisible(bool visible)
    {
        panel.SetActive(visible);
    }
    public void Open(TaskOnMapController taskOnMapController)
    {
        // The panel is made visible first, then filled from the task's data.
        SetStatusVisible(true);
        Setup(taskOnMapController);
    }
    public void Close()
    {
        SetStatusVisible(false);
        TaskInfoPanelController.Instance.Close();
    }
    public void Setup(TaskOnMapController onMapController)
    {
        title.text = $"{onMapController.data.name}";
        description.text = onMapController.data.text;

        // TaskData sets a preview texture only for story tasks, so random tasks show none here.
        preview.texture = onMapController.data.previewTexture;
    }
    public void StartTask()
    {
        TaskInfoPanelController.Instance.StartTask();
    }
}
