/*
 * Singleton for the end-of-task result panel. Open resets each result slot, shows the task, raises
 * the character canvas layer and sets isNowOpen. Close lowers the layer, hands the task to
 * TaskManager.EndTask and clears isNowOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndTaskInfoPanelController : MonoBehaviour
{
    public static EndTaskInfoPanelController Instance;
    public TaskOnMapController onMapController;
    public EndTaskInfoPanelUI ui;
    public static UnityAction onOpen;
    public static UnityAction onClose;
    public TaskInProgress currentTask;
    public bool isNowOpen;
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        CollectUI();
        ui.SetStatusVisible(false);
        isNowOpen = false;
    }

    public void CollectUI()
    {
        ui = FindAnyObjectByType<EndTaskInfoPanelUI>();
    }
    public void Open(TaskInProgress taskInProgress)
    {
        // Stored before the slots and the UI are set up, because result slots read currentTask
        // during their Setup.
        currentTask = taskInProgress;
        foreach (var characterController in ui.charactersList)
        {
            characterController.OnOpen();
        }

        ui.Open(taskInProgress);
        onOpen?.Invoke();
        CharacterManager.instance.SetCanvasLayer(1);
        isNowOpen = true;
    }

    public void Close()
    {
        onClose?.Invoke();
        CharacterManager.instance.SetCanvasLayer(0);
        TaskManager.instance.EndTask(currentTask);
        isNowOpen = false;
    }

    public void ClosePanel()
    {
        ui.Close();
    }


}
