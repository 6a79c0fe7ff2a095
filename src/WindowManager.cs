/*
 * Tracks open windows by name so that isOpenPauseWindow is true while at least one window is open.
 * Start subscribes to the open and close events of four panel controllers, each of which adds or
 * removes its own name.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : SingletoneBase <WindowManager>
{
    public List <string> windowList = new List<string>();

    public bool isOpenPauseWindow;

    void Awake()
    {
        InitSingletone(this);
    }

    void Start()
    {
        CharacterInfoPanelController.onOpen += () =>
        {
            Open("CharacterInfoPanelController");
        };

        CharacterInfoPanelController.onClose += () =>
        {
            Close("CharacterInfoPanelController");
        };

        TaskInfoPanelController.onOpen += () =>
        {
            Open("TaskInfoPanelController");
        };

        TaskInfoPanelController.onClose += () =>
        {
            Close("TaskInfoPanelController");
        };

        EndTaskInfoPanelController.onOpen += () =>
        {
            Open("EndTaskInfoPanelController");
        };

        EndTaskInfoPanelController.onClose += () =>
        {
            Close("EndTaskInfoPanelController");
        };

        ChoicePanelController.onOpen += () =>
        {
            Open("ChoicePanelController");
        };

        ChoicePanelController.onClose += () =>
        {
            Close("ChoicePanelController");
        };
    }

    public void Open(string windowName)
    {
        if (windowList.Count == 0) isOpenPauseWindow = true;
        // Names may repeat, and each entry needs its own Close before the flag clears.
        windowList.Add(windowName);
    }

    public void Close(string windowName)
    {
        // Remove drops only the first match. Closing a name that is not in the list logs an error
        // and leaves the list unchanged.
        if (windowList.Contains(windowName)) windowList.Remove(windowName);
        else Debug.LogError("WTF?");
        if (windowList.Count == 0) isOpenPauseWindow = false;
    }

}
