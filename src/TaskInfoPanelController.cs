/*
 * Runs the task setup panel where characters are chosen for a map task. Open clears the selection
 * slots and redirects the click of every card from CharacterManager to ClickOnCharacter, which
 * puts a free character into the first empty slot. Close restores the cards' default click.
 * Unselecting a slot repacks the rest, the start button is enabled while any slot is filled, and
 * StartTask passes the chosen data to TaskManager.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;
using System.CodeDom;

public class TaskInfoPanelController : MonoBehaviour
{

    public static TaskInfoPanelController Instance;
    public TaskOnMapController onMapController;
    public TaskInfoPanelUI ui;
    public static UnityAction onOpen;
    public static UnityAction onClose;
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
        ui = FindAnyObjectByType<TaskInfoPanelUI>();
    }
    public void Open(TaskOnMapController onMapController)
    {
        this.onMapController = onMapController;
        ui.Open(onMapController);
        onOpen?.Invoke();


        foreach (var characterController in ui.charactersList)
        {
            characterController.OnOpen();
        }
        foreach (var characterController in CharacterManager.instance.GetControllers)
        {
            // Each card gets a lambda that passes itself, because the foreach variable is fresh on
            // each pass.
            characterController.customClickInCharacter = (c) => ClickOnCharacter(characterController);
        }
        
        UpdateStatusContinueStatus();
        CharacterManager.instance.SetCanvasLayer(1);
    }
    
    public void ClickOnCharacter(CharacterUIController characterController)
    {
        // Characters already in a task are ignored, though the start button is still refreshed.
        if (characterController.data.isNowInTask == false)
        {
            // Data that is already selected is rejected, so one character can't fill two slots.
            foreach (var ch in ui.charactersList)
            {
                if (ch.isHaveData == true)
                {
                    if (ch.characterUI.data == characterController.data)
                    {
                        return;
                    }
                }
            }
            // Fills only the first empty slot; with all slots full, the click does nothing.
            foreach (var ch in ui.charactersList)
            {
                if (ch.isHaveData == false)
                {
                    ch.Init(characterController.data);
                    break;
                }
            }
        }

        UpdateStatusContinueStatus();
    }
    
    public void OnUnselectCharacter(CharacterUIController characterController)
    {
        List<CharacterData> saveData = new List<CharacterData>();
        // The slot that triggered this call was already emptied by its Unselect, so only the
        // remaining characters are saved.
        foreach (var ch in ui.charactersList)
        {
            if (ch.isHaveData == true)
            {
                saveData.Add(ch.characterUI.data);
            }
        }

        foreach (var slot in ui.charactersList)
        {
            slot.OnOpen();
        }

        // Refilling from slot 0 keeps selections packed at the front: A, empty, C becomes A, C,
        // empty.
        for (int i = 0; i < saveData.Count; i++)
        {
            ui.charactersList[i].Init(saveData[i]);
        }
        UpdateStatusContinueStatus();
    }
    public void UpdateStatusContinueStatus()
    {
        foreach (var characterController in ui.charactersList)
        {
            if (characterController.isHaveData)
            {
                ui.startTask.interactable = true;
                return;
            }
        }
        ui.startTask.interactable = false;
    }
    public void Close()
    {
        onClose?.Invoke();
        CharacterManager.instance.SetCanvasLayer(0);
        // Clearing the handler makes card clicks open the character info panel again.
        foreach (var characterController in CharacterManager.instance.GetControllers)
        {
            characterController.customClickInCharacter = null;
        }
    }

    public void StartTask()
    {
        List<CharacterData> selectedCharacter = new List<CharacterData>();
        foreach (var characterController in ui.charactersList)
        {
            if (characterController.isHaveData == true)
            {
                selectedCharacter.Add(characterController.characterUI.data);
            }
        }
        TaskManager.instance.StartTask(onMapController, selectedCharacter);
        ui.Close();
    }
}
