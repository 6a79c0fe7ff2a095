/*
 * Singleton front for the choice popup: Open records the map task and the ChoiceData and shows
 * them. Picking an option writes its index into the ChoiceData's selectedIndex before closing, and
 * onOpen and onClose let other code react.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChoicePanelController : MonoBehaviour
{
    public static ChoicePanelController Instance;
    public ChoicesPanelUI ui;
    public static UnityAction onOpen;
    public static UnityAction onClose;

    public TaskOnMapController selectedTaskOnMapController;
    public ChoiceData selectedChoice;


    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        CollectUI();
        ui.SetStatusVisible(false);
    }

    public void CollectUI()
    {
        ui = FindAnyObjectByType<ChoicesPanelUI>();
    }
    public void Open(ChoiceData choices, TaskOnMapController taskOnMapController)
    {
        onOpen?.Invoke();
        selectedTaskOnMapController = taskOnMapController;
        selectedChoice = choices;

        ui.Open(selectedChoice);
    }

    public void Close()
    {
        ui.SetStatusVisible(false);
        onClose?.Invoke();
    }

    public void SelectShoice(int index)
    {
        selectedChoice.selectedIndex = index;
        Close();
    }

    public void CloseResult()
    {
        Close();
    }

    public bool IsOpen
    {
        get
        {
            // Open state is read from the UI's panel object, so it also reflects changes made
            // directly on the UI.
            return ui.panel.activeSelf;
        }
    }
}
