/*
 * Shows a finished task as a clickable popup; a click opens the result panel for that task and
 * then removes the popup through PopupManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupUI : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text description;
    public Button buttonClick;
    public TaskInProgress taskInProgressData;
    // Start is called before the first frame update
    void Start()
    {
        // Init can run before Start, because AddPopup calls it right after Instantiate; only the
        // click listener waits for Start.
        buttonClick.onClick.AddListener(OnClick);
    }

    public void Init(TaskInProgress data)
    {
        taskInProgressData = data;
        Setup();
    }
    public void Setup()
    {
        title.text = $"Задание завершено";
        description.text = $"{taskInProgressData.taskData.name}";
    }

    public void OnClick()
    {
        EndTaskInfoPanelController.Instance.Open(taskInProgressData);
        PopupManager.instance.RemovePopup(this);
    }

}
